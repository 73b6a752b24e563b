/*
 * Tests MacroEngine, which reads .sdam files in which each line names a control to click. The
 * first test sets the static IsActive and AutoExec so the macro runs when the main form starts.
 * The second test points the engine at a bare form with SetCurrentForm and calls LaunchMacro. Pump
 * runs the message loop until a condition holds or 10 seconds pass, since both tests wait for
 * effects that arrive through that loop.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using BelsaTra.App;
using BelsaTra.App.Options;
using Xunit;

namespace BelsaTra.Tests
{
    public class MacroTests
    {
        [Fact]
        public void A_macro_file_clicking_the_options_launcher_opens_the_options_dialog()
        {
            string macro = Path.Combine(TestSupport.Folder, "options.sdam");
            File.WriteAllText(macro, "ButtonConvertOptionsLauncher\n");
            MacroEngine.IsActive = true;
            MacroEngine.AutoExec = macro;
            Form opened = null;
            OptionsTests.Dialogs(d => { opened = d; return DialogResult.Cancel; }, () =>
            {
                using (TestSupport.StartMainForm())
                    Pump(() => opened != null);
            });
            // The static macro settings are cleared again so that later forms start without
            // running the file.
            MacroEngine.AutoExec = null;
            MacroEngine.IsActive = false;

            Assert.IsType<OptionsForm>(opened);
        }

        [Fact]
        public void Comments_and_blank_lines_are_skipped_and_an_unknown_name_stops_at_its_line()
        {
            string macro = Path.Combine(TestSupport.Folder, "rules.sdam");
            File.WriteAllText(macro, "# Hit comment\n\n  Hit  \nNope\nHit\n");
            int clicks = 0;
            string message = null;
            using (Form form = new Form())
            {
                Button hit = new Button { Name = "Hit" };
                hit.Click += (s, e) => clicks++;
                form.Controls.Add(hit);
                form.Show();
                // The engine is pointed at this bare form, so only its "Hit" button can be found
                // by name.
                MacroEngine.Instance.SetCurrentForm(form, new List<Component>());
                OptionsTests.Dialogs(d =>
                {
                    // The error message is read from the dialog's private string fields, whatever
                    // control displays it.
                    message = string.Join("\n", d.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Select(f => f.GetValue(d) as string));
                    return DialogResult.OK;
                }, () =>
                {
                    MacroEngine.Instance.LaunchMacro(macro);
                    Pump(() => message != null);
                });
            }

            Assert.Equal(1, clicks);
            Assert.Contains("line 4: \"Nope\"", message);
        }

        private static void Pump(Func<bool> done)
        {
            DateTime end = DateTime.Now.AddSeconds(10);
            // DoEvents keeps timers and the engine's clicks running while the loop waits.
            while (!done() && DateTime.Now < end)
                System.Windows.Forms.Application.DoEvents();
        }
    }
}
