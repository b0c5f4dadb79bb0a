using System.Drawing.Printing;

namespace Client
{
    /// <summary>
    /// Paper definition. The margin, deviation and custom values are plain integers; none of the
    /// code here reads them.
    /// </summary>
    public class MyClientPaper
    {
        public string Name { get; set; }
        public PaperSize PaperSize { get; set; }
        public Margins Margins { get; set; }
        public int DefaultMarginHorizontal { get; set; }
        public int DefaultMarginVertical { get; set; }
        public int CustomDeviationHorizontal { get; set; }
        public int CustomDeviationVertical { get; set; }
        public int CustomMarginHorizontal { get; set; }
        public int CustomMarginVertical { get; set; }
    }
}
