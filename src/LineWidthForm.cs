/*
 * Dialog that picks a line width from 1 to 10, starting at 1.
 */
using System;
using System.Windows.Forms;

namespace Client
{
    /// <summary>
    /// 线条粗细
    /// </summary>
    public partial class LineWidthForm : Form
    {
        public LineWidthForm()
        {
            InitializeComponent();
        }

        public int Value
        {
            get { return (int)numLineWidth.Value; }
            // Clamps before assigning because NumericUpDown rejects out-of-range values: 15
            // becomes 10 and 0 becomes 1.
            set { numLineWidth.Value = Math.Max(numLineWidth.Minimum, Math.Min(numLineWidth.Maximum, value)); }
        }
    }
}
