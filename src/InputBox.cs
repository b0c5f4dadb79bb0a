/*
 * Dialog for one line of text: Value and MaxLength read and write the text box directly, so set
 * them before ShowDialog and read Value after it returns OK.
 */
using System.Windows.Forms;

namespace Client
{
    /// <summary>
    /// 输入一行文字的对话框（标题即 Text）
    /// </summary>
    public partial class InputBox : Form
    {
        public InputBox()
        {
            InitializeComponent();
        }

        public string Value
        {
            get { return txtValue.Text; }
            set { txtValue.Text = value; }
        }

        public int MaxLength
        {
            get { return txtValue.MaxLength; }
            set { txtValue.MaxLength = value; }
        }
    }
}
