/*
 * Gives the tests a shared environment and reflection helpers. Open points the three database
 * paths at a new temporary folder, registers the config and setting databases with a password,
 * then runs the product config and paper initialization. Answer polls on a WinForms timer for
 * modal forms that appear while a synchronous action runs, records their texts through AllTexts
 * and closes them. Descendants, Field and Call let tests reach controls and non-public members of
 * forms.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Client;

namespace ReceiptExpert.Tests
{
    /// <summary>
    /// Opens the program's three databases in a temporary folder once, as Program.Main does, and
    /// answers the modal dialogs that the program's code opens while a test runs.
    /// </summary>
    public static class TestEnv
    {
        /// <summary>
        /// Set only after every step of Open has succeeded, so an exception partway lets the next
        /// call start again with a new folder.
        /// </summary>
        private static bool opened;
        /// <summary>
        /// Stays null until Open has run; tests build their own paths under it.
        /// </summary>
        public static string Dir;

        public static void Open()
        {
            if (opened)
                return;
            // The GUID in "N" format is 32 hex digits with no dashes, so each process gets its own
            // folder and never reuses database files from an earlier run.
            Dir = Path.Combine(Path.GetTempPath(), "receipt-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Dir);
            ClientContent.ConfigDataBase = Path.Combine(Dir, "Config.db3");
            ClientContent.SettingDataBase = Path.Combine(Dir, "Setting.db3");
            ClientContent.MainDataBase = Path.Combine(Dir, "data", "data.db3");
            LocalConfigProvider.DatabaseSet(ClientContent.ConfigDataBase, ProductConfigInitor.DATABASE_PASSWORD);
            LocalSettingProvider.DatabaseSet(ClientContent.SettingDataBase, ProductConfigInitor.DATABASE_PASSWORD);
            ProductConfigInitor.Init();
            ClientContent.InitPapers();
            opened = true;
        }

        /// <summary>
        /// Runs action; every modal window that opens meanwhile is handed to onDialog (default:
        /// answered with Yes/OK). Returns the texts of the windows seen.
        /// </summary>
        public static List<string> Answer(Action action, Action<Form> onDialog = null)
        {
            List<string> texts = new List<string>();
            HashSet<Form> seen = new HashSet<Form>();
            // A System.Windows.Forms.Timer raises Tick through the thread's message loop, so it
            // fires while a modal dialog's loop is pumping inside action; 150 ms is the polling
            // interval.
            Timer timer = new Timer { Interval = 150 };
            timer.Tick += delegate
            {
                // ToList copies the matches first because closing a form can change
                // Application.OpenForms while it is being enumerated; seen keeps a form that is
                // still open at the next tick from being handled twice.
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal && !seen.Contains(f)).ToList())
                {
                    seen.Add(form);
                    texts.Add(string.Join("|", AllTexts(form)));
                    // Setting DialogResult on a modal form ends its ShowDialog with that value;
                    // for example, a Yes/No confirmation is answered Yes by default.
                    if (onDialog != null)
                        onDialog(form);
                    else
                        form.DialogResult = DialogResult.Yes;
                }
            };
            timer.Start();
            // The timer is stopped and disposed in finally, so it cannot keep answering dialogs
            // for later tests when action throws.
            try
            {
                action();
            }
            finally
            {
                timer.Stop();
                timer.Dispose();
            }
            // There is one entry per dialog in the order seen, each holding that dialog's texts
            // joined with "|".
            return texts;
        }

        /// <summary>
        /// The texts of a window and its controls; Mono's message box paints its text itself.
        /// </summary>
        public static IEnumerable<string> AllTexts(Control control)
        {
            yield return control.Text;
            // GetField searches only the runtime type and returns null when that type does not
            // declare the field, so ordinary controls yield just their Text.
            System.Reflection.FieldInfo painted = control.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            if (painted != null)
                yield return (string)painted.GetValue(control);
            // Recursion is depth-first: a control's own texts come before those of its children.
            foreach (Control child in control.Controls)
                foreach (string text in AllTexts(child))
                    yield return text;
        }

        /// <summary>
        /// Yields in depth-first pre-order, with each child before its own descendants; the control
        /// passed in is not included.
        /// </summary>
        public static IEnumerable<Control> Descendants(Control control)
        {
            foreach (Control child in control.Controls)
            {
                yield return child;
                foreach (Control inner in Descendants(child))
                    yield return inner;
            }
        }

        /// <summary>
        /// The lookup searches only the runtime type, so private fields of base classes are not
        /// found. A missing name makes GetValue fail on a null FieldInfo, and a wrong T throws
        /// InvalidCastException.
        /// </summary>
        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(owner);
        }

        public static object Call(object owner, string name, params object[] args)
        {
            // GetMethod throws AmbiguousMatchException when several overloads share the name; for
            // a static method Invoke ignores owner, which still supplies the type.
            return owner.GetType().GetMethod(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).Invoke(owner, args);
        }
    }
}
