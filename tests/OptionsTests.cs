/*
 * Tests OptionsStorage: edits from the ribbon and the options dialog, reloads from disk, damaged
 * files, output-folder fallback and the language restart. Reloads call the private generic
 * StorageBase.Load through reflection. OptionsStorage.Current is global, so each test restores in
 * finally what it changed and sets IsModified. Dialogs is the shared helper that the other test
 * classes use to answer modal windows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using BelsaTra.App;
using BelsaTra.App.Options;
using SolidFramework.Converters.Plumbing;
using Syncfusion.Windows.Forms.Tools;
using Xunit;

namespace BelsaTra.Tests
{
    public class OptionsTests
    {
        [Fact]
        public void A_ribbon_change_survives_a_new_load_of_the_settings()
        {
            using (BelsaTra.Program.MainForm form = TestSupport.StartMainForm(TestSupport.MakePdf("ribbon.pdf", "a")))
            {
                bool before = OptionsStorage.Current.PromptForOptions;
                TestSupport.Get<ToolStripCheckBox>(form, "ToolStripCheckBoxPromptOptions").PerformClick();
                try
                {
                    // Load reads options.txt from disk, so the ribbon click must already have
                    // stored the flipped value there.
                    Assert.Equal(!before, Load("options.txt").PromptForOptions);
                }
                finally
                {
                    OptionsStorage.Current.PromptForOptions = before;
                    OptionsStorage.Current.IsModified = true;
                }
            }
        }

        [Fact]
        public void The_dialogs_OK_stores_the_edit_and_Cancel_drops_it()
        {
            using (BelsaTra.Program.MainForm form = TestSupport.StartMainForm())
            {
                bool before = OptionsStorage.Current.DetectTables;
                // Cancel runs first and OK second; the check at the top of each pass proves Cancel
                // left the value alone.
                foreach (DialogResult result in new[] { DialogResult.Cancel, DialogResult.OK })
                {
                    Assert.Equal(before, OptionsStorage.Current.DetectTables);
                    Dialogs(d => { ((CheckBox)d.Controls.Find("CheckBoxDetectTables", true)[0]).Checked = !before; return result; }, () => TestSupport.Call(form, "DoShowOptions"));
                }
                try
                {
                    Assert.Equal(!before, OptionsStorage.Current.DetectTables);
                    // The OK edit must be both live and written to options.txt.
                    Assert.Equal(!before, Load("options.txt").DetectTables);
                }
                finally
                {
                    OptionsStorage.Current.DetectTables = before;
                    OptionsStorage.Current.IsModified = true;
                }
            }
        }

        [Fact]
        public void A_damaged_stored_reconstruction_mode_fails_one_ribbon_refresh_and_the_next_one_still_runs()
        {
            using (BelsaTra.Program.MainForm form = TestSupport.StartMainForm(TestSupport.MakePdf("damaged-mode.pdf", "a")))
            {
                ReconstructionMode before = OptionsStorage.Current.ReconstructionMode;
                try
                {
                    // The value 9 is forced into the enum, and UpdateUI must reject it with
                    // InvalidOperationException.
                    OptionsStorage.Current.ReconstructionMode = (ReconstructionMode)9;
                    Assert.IsType<InvalidOperationException>(Assert.Throws<TargetInvocationException>(() => TestSupport.Call(form, "UpdateUI")).InnerException);

                    // The other mode is then set and must reach the combo: when before is Simple,
                    // Advanced is set and index 1 expected; otherwise Simple is set and index 2
                    // expected.
                    OptionsStorage.Current.ReconstructionMode = before == ReconstructionMode.Simple ? ReconstructionMode.Advanced : ReconstructionMode.Simple;
                    TestSupport.Call(form, "UpdateUI");
                    Assert.Equal(before == ReconstructionMode.Simple ? 1 : 2, TestSupport.Get<ToolStripComboBox>(form, "ToolStripComboBoxReconstructionMode").SelectedIndex);
                }
                finally
                {
                    OptionsStorage.Current.ReconstructionMode = before;
                }
            }
        }

        [Fact]
        public void A_language_change_warns_closes_the_window_and_sets_the_restart()
        {
            BelsaTra.Program.MainForm form = TestSupport.StartMainForm();
            int answered = 0;
            try
            {
                Dialogs(d =>
                {
                    // The first dialog, the options dialog, gets language index 2; the second, the
                    // warning, is simply confirmed. answered being 2 proves exactly those two
                    // dialogs appeared.
                    if (answered++ == 0)
                        ((ComboBox)d.Controls.Find("ComboLanguageCode", true)[0]).SelectedIndex = 2;
                    return DialogResult.OK;
                }, () => TestSupport.Call(form, "DoShowOptions"));

                Assert.Equal(2, answered);
                Assert.True(TestSupport.Get<bool>(form, "bShouldRestart"));
                Assert.True(form.IsDisposed);
            }
            finally
            {
                // The form is disposed here as well, in case an assertion failed before it closed
                // itself, and the language is reset to "".
                form.Dispose();
                OptionsStorage.Current.LanguageCode = "";
                OptionsStorage.Current.IsModified = true;
            }
        }

        [Fact]
        public void A_damaged_settings_file_gives_the_defaults()
        {
            // The file mixes control bytes, an invalid bool, an invalid enum value, a key without
            // "=" and a line with an empty key, and every entry must fall back to its default.
            File.WriteAllText(Path.Combine(BelsaTra.App.Application.Instance.UserPath, "damaged.txt"), "\0\x1f\u00ff garbage\nDetectTables=maybe\nWordDocType=12x\nPromptForPageRange\n=True\n");
            OptionsStorage damaged = Load("damaged.txt");

            Assert.True(damaged.DetectTables);
            Assert.Equal(SolidFramework.Forms.WordDocumentType.DocX, damaged.WordDocType);
            Assert.False(damaged.PromptForPageRange);
            Assert.Equal("au", damaged.OcrLanguageID);
        }

        [Fact]
        public void The_output_directory_is_the_chosen_folder_else_the_sources_else_temp()
        {
            List<string> list = new List<string>();
            string source = Path.Combine(TestSupport.Folder, "source");

            // An existing chosen folder wins. An empty or missing folder falls back to the source,
            // and with both empty and true as the last argument, the temp path is used.
            Assert.Equal(TestSupport.Folder, OptionsStorage.GetOutputDirectory(list, TestSupport.Folder, source, false));
            Assert.Equal(source, OptionsStorage.GetOutputDirectory(list, "", source, false));
            Assert.Equal(source, OptionsStorage.GetOutputDirectory(list, Path.Combine(TestSupport.Folder, "missing"), source, false));
            Assert.Equal(Path.GetTempPath(), OptionsStorage.GetOutputDirectory(list, "", "", true));
        }

        private static OptionsStorage Load(string fileName)
        {
            // Load is a private static generic method, so it is closed over OptionsStorage before
            // being invoked with the file name.
            MethodInfo load = typeof(StorageBase).GetMethod("Load", BindingFlags.NonPublic | BindingFlags.Static).MakeGenericMethod(typeof(OptionsStorage));
            return (OptionsStorage)load.Invoke(null, new object[] { fileName });
        }

        /// <summary>
        /// While act runs, answers the modal dialog on top with what answer returns for it (after
        /// the timer's tick, so a dialog opened by the answer gets its own); answer may edit it first.
        /// </summary>
        internal static void Dialogs(Func<Form, DialogResult> answer, Action act)
        {
            // Forms already open are recorded so that only dialogs opened during act are answered.
            List<Form> before = new List<Form>();
            foreach (Form form in System.Windows.Forms.Application.OpenForms)
                before.Add(form);
            Timer timer = new Timer { Interval = 200 };
            timer.Tick += delegate
            {
                Form top = null;
                foreach (Form form in System.Windows.Forms.Application.OpenForms)
                    if (form.Modal && form.Visible && !before.Contains(form))
                        top = form;
                if (top != null)
                    top.BeginInvoke((Action)(() => top.DialogResult = answer(top)));
            };
            timer.Start();
            try
            {
                act();
            }
            finally
            {
                // Disposing in finally stops the timer, so it cannot answer dialogs of a later
                // test.
                timer.Dispose();
            }
        }

        [Fact]
        public void The_dialog_offers_the_ribbons_OCR_languages()
        {
            using (BelsaTra.Program.MainForm form = TestSupport.StartMainForm())
            {
                List<string> ribbon = TestSupport.Get<ToolStripComboBox>(form, "ToolStripComboBoxOCR").Items.Cast<BelsaTra.Program.OcrComboItem>().Select(i => i.Code).ToList();
                List<string> dialog = null;
                Dialogs(d =>
                {
                    // The dialog lists languages as key-value pairs, and their Values must equal
                    // the ribbon items' Codes in the same order.
                    dialog = ((ComboBox)d.Controls.Find("ComboOcrLanguageID", true)[0]).Items.Cast<KeyValuePair<string, string>>().Select(i => i.Value).ToList();
                    return DialogResult.Cancel;
                }, () => TestSupport.Call(form, "DoShowOptions"));

                Assert.Equal(ribbon, dialog);
            }
        }
    }
}
