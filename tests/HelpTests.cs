/*
 * Tests the unlock prompt, the log switch and the help windows against the Application singleton
 * that the program also uses. Modal dialogs are answered through OptionsTests.Dialogs. Texts
 * gathers every string a control tree holds (its Text, TextBox lines and private string fields),
 * so messages can be searched without knowing which control shows them. Run starts Program.Main by
 * reflection with a command-line switch and closes the window it opens from a timer.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using BelsaTra.App;
using SolidFramework.Plumbing;
using Xunit;

namespace BelsaTra.Tests
{
    public class HelpTests
    {
        private static readonly BelsaTra.App.Application App = BelsaTra.App.Application.Instance;

        [Fact]
        public void Unlock_refuses_a_key_and_the_program_stays_in_trial_mode()
        {
            using (BelsaTra.Program.MainForm form = TestSupport.StartMainForm())
            {
                string refusal = null;
                OptionsTests.Dialogs(d =>
                {
                    // The first UserInput gets a name and key and is confirmed. The texts of the
                    // next dialog become the refusal, and any later UserInput is cancelled so the
                    // unlock loop ends.
                    if (d is UserInput && refusal == null)
                    {
                        d.Controls.Find("TextBoxName", true)[0].Text = "Jane Doe";
                        d.Controls.Find("TextBoxKey", true)[0].Text = "ABCD-1234-EFGH-5678";
                        return DialogResult.OK;
                    }
                    refusal = refusal ?? Texts(d);
                    return d is UserInput ? DialogResult.Cancel : DialogResult.OK;
                }, () => TestSupport.Call(form, "DoMainPanelButtonUnlock"));

                Assert.Contains("not valid", refusal);
                // A refused key must leave the program unverified, that is, still in trial mode.
                Assert.False(App.VerifyUser());
            }
        }

        [Fact]
        public void Logging_on_writes_timestamped_lines_and_off_writes_none()
        {
            // try/finally turns logging off even when an assertion fails, because the setting is
            // shared by every later test.
            try
            {
                App.AppData.EnableLogging = true;
                App.UpdateLogging();
                Logging.Instance.WriteLine("line while on");
                App.AppData.EnableLogging = false;
                App.UpdateLogging();
                Logging.Instance.WriteLine("line while off");

                string log = File.ReadAllText(App.LogPath);
                // Each logged line must carry an hh:mm:ss time before its text.
                Assert.Matches(@"\d\d:\d\d:\d\d.* line while on", log);
                Assert.DoesNotContain("line while off", log);
            }
            finally
            {
                App.AppData.EnableLogging = false;
                App.UpdateLogging();
            }
        }

        [Fact]
        public void Help_opens_About_whose_logging_switch_reaches_the_log()
        {
            using (BelsaTra.Program.MainForm form = TestSupport.StartMainForm())
            {
                Form about = null;
                try
                {
                    OptionsTests.Dialogs(d =>
                    {
                        // The About dialog's logging box is ticked before OK, so logging is on
                        // once DoHelp returns.
                        about = d;
                        ((CheckBox)d.Controls.Find("CheckBoxLogging", true)[0]).Checked = true;
                        return DialogResult.OK;
                    }, () => TestSupport.Call(form, "DoHelp"));
                    Logging.Instance.WriteLine("after About");

                    Assert.IsType<About>(about);
                    Assert.Contains("after About", File.ReadAllText(App.LogPath));
                }
                finally
                {
                    App.AppData.EnableLogging = false;
                    // IsModified is set along with the reset, as the OptionsTests resets also do.
                    App.AppData.IsModified = true;
                    App.UpdateLogging();
                }
            }
        }

        [Fact]
        public void Switch_H_opens_Support_and_switch_E_Diagnostics_and_each_ends_on_closing()
        {
            // /H must open the Support window, closed with its accept button, and /E the
            // Diagnostics window, closed with Close.
            Assert.Contains("support@", Run("/H", f => ((Button)f.AcceptButton).PerformClick()));
            Assert.Contains("Features on: PDFtoWord", Run("/E", f => f.Close()));
        }

        /// <summary>Runs Program.Main with the switch, closing the window it opens; returns its texts.</summary>
        private static string Run(string option, Action<Form> close)
        {
            string texts = null;
            Timer timer = new Timer { Interval = 300 };
            timer.Tick += delegate
            {
                Form form = System.Windows.Forms.Application.OpenForms.Cast<Form>().LastOrDefault(f => f is Support || f is BelsaTra.Program.Diagnostics);
                // A tick that finds the window still visible after its texts were read marks the
                // result "left open" and closes the window itself, so the assertion fails instead
                // of Main blocking forever.
                if (form != null && form.Visible && texts != null)
                {
                    texts = "left open";
                    form.Close();
                }
                else if (form != null && form.Visible)
                {
                    // The first tick that sees the window reads its texts and then lets the
                    // caller's action close it.
                    texts = Texts(form);
                    close(form);
                }
            };
            timer.Start();
            // Main is a private static method of Program, and it returns only once the window it
            // opened has closed. The string array is wrapped in object[] because it is Main's
            // single argument.
            typeof(BelsaTra.Program.MainForm).Assembly.GetType("BelsaTra.Program.Program").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new[] { option } });
            timer.Dispose();
            return texts;
        }

        private static string Texts(Control control)
        {
            // The tree is walked depth first, and each control adds its own text, its string
            // fields, and the texts of its children.
            string own = control is TextBox ? string.Join("\n", ((TextBox)control).Lines) : control.Text;
            foreach (FieldInfo field in control.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.FieldType == typeof(string)))
                own += "\n" + field.GetValue(control);
            return own + "\n" + string.Join("\n", control.Controls.Cast<Control>().Select(Texts));
        }
    }
}
