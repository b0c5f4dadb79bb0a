/*
 * Describes one printable paper. Name, Width and Height read and write the wrapped PaperSize
 * directly, so setting them changes that object. Printer, kind, margins and the default, deviation
 * and custom offsets are plain stored values.
 */
using System.Drawing.Printing;

namespace Client
{
    public class MyClientPaper
    {
        public string Name { get { return PaperSize.PaperName; } set { PaperSize.PaperName = value; } }
        public PaperSize PaperSize { get; set; } = new PaperSize("", 0, 0);
        public string Printer { get; set; }
        public PaperKind Kind { get; set; }
        public int Width { get { return PaperSize.Width; } set { PaperSize.Width = value; } }
        public int Height { get { return PaperSize.Height; } set { PaperSize.Height = value; } }
        /// <summary>
        /// Has no initializer, so it stays null until assigned.
        /// </summary>
        public Margins Margins { get; set; }
        public int DefaultMarginHorizontal { get; set; }
        public int DefaultMarginVertical { get; set; }
        public int CustomDeviationHorizontal { get; set; }
        public int CustomDeviationVertical { get; set; }
        public int CustomMarginHorizontal { get; set; }
        public int CustomMarginVertical { get; set; }
    }
}
