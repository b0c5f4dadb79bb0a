/*
 * Wraps the WinForms MessageBox so every prompt carries the product name as its caption, and adds
 * a required-field check and a notice window that closes itself. MessageUtil forwards to the same
 * methods, so both classes show the same dialogs.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Common
{
    /// <summary>
    /// 程序统一的提示框
    /// </summary>
    public static class MyMessageBox
    {
        public static void ShowError(string text)
        {
            MessageBox.Show(text, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// 每个控件都已填写时返回 true，否则提示第一个为空的控件（以其 AccessibleName 称呼）
        /// </summary>
        public static bool ShowError(params Control[] controls)
        {
            // The first control whose trimmed Text IsDoNOE accepts is the one reported; an empty
            // array leaves nothing to find, so the method returns true.
            Control empty = controls.FirstOrDefault(o => o.Text.Trim().IsDoNOE());
            if (empty == null)
                return true;
            // AccessibleName is used when it is set, otherwise the control's Name, so a form can
            // choose the label shown in the message.
            ShowError("【" + (empty.AccessibleName ?? empty.Name) + "】不能为空");
            // Focus moves only after the modal dialog closes, which puts the cursor on the field
            // that needs filling.
            empty.Focus();
            return false;
        }

        public static DialogResult ShowQuest(string text)
        {
            return MessageBox.Show(text, Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        }

        public static void ShowInformation(string text)
        {
            MessageBox.Show(text, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// 不打断操作的提示，3 秒后自动关闭
        /// </summary>
        public static void ShowBalloonTip(string text)
        {
            Form tip = new Form
            {
                FormBorderStyle = FormBorderStyle.FixedToolWindow,
                StartPosition = FormStartPosition.CenterScreen,
                ShowInTaskbar = false,
                TopMost = true,
                Text = Application.ProductName,
                ClientSize = new Size(360, 60)
            };
            tip.Controls.Add(new Label { Text = text, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
            Timer timer = new Timer { Interval = 3000 };
            // The handler runs once: it disposes the timer before closing the window, so nothing
            // ticks again after the 3000 ms.
            timer.Tick += delegate
            {
                timer.Dispose();
                tip.Close();
            };
            timer.Start();
            // Show is modeless, so the caller continues at once instead of waiting for a click.
            tip.Show();
        }

        public static void ShowHintMessage(string text)
        {
            ShowBalloonTip(text);
        }
    }

    public static class MessageUtil
    {
        public static bool ConfirmYesNo(string text)
        {
            return MyMessageBox.ShowQuest(text) == DialogResult.Yes;
        }

        public static void ShowError(string text)
        {
            MyMessageBox.ShowError(text);
        }
    }
}
