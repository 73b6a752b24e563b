/*
 * Tests the main window's PDF viewer by starting it with command-line paths, clicking ribbon and
 * menu buttons, and invoking private handlers by name. Modal dialogs raised during a call are
 * answered either through TestSupport.Answer or through Type. Type polls for the new dialog on a
 * timer while the call sits in its modal loop. Controls walks a control tree so tests can find
 * items on the start page and inside dialogs.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using BelsaTra.App.Options;
using SolidFramework.Forms;
using SolidFramework.Pdf;
using Syncfusion.Windows.Forms.Tools;
using Xunit;

namespace BelsaTra.Tests
{
    public class ViewerTests
    {
        [Fact]
        public void Command_line_opens_two_PDFs_into_the_list_and_a_click_switches_the_current_file()
        {
            string three = TestSupport.MakePdf("three.pdf", "a", "b", "c");
            string one = TestSupport.MakePdf("one.pdf", "d");
            using (BelsaTra.Program.MainForm form = TestSupport.StartMainForm(three, one))
            {
                PdfViewer viewer = TestSupport.Get<PdfViewer>(form, "pdfViewer1");

                // Rows appear in command-line order with the file name as their text. The first
                // file, with three pages and three thumbnails, is the current one.
                Assert.Equal(new[] { "three.pdf", "one.pdf" }, viewer.FileList.Items.Cast<ListViewItem>().Select(i => i.Text));
                Assert.Equal(3, viewer.PageCount);
                Assert.Equal(3, viewer.Thumbnails.Items.Count);

                // Selecting row 1 switches the current file at once, with no message pumping, so
                // the page count becomes that of one.pdf.
                viewer.FileList.Items[1].Selected = true;
                Assert.Equal(1, viewer.GetCurrentFile());
                Assert.Equal(1, viewer.PageCount);
            }
        }

        [Fact]
        public void Close_all_empties_the_viewer_and_shows_the_start_page_with_the_recent_file()
        {
            string path = TestSupport.MakePdf("closeall.pdf", "a");
            using (BelsaTra.Program.MainForm form = TestSupport.StartMainForm(path))
            {
                PdfViewer viewer = TestSupport.Get<PdfViewer>(form, "pdfViewer1");
                TestSupport.Get<ToolStripButton>(form, "MenuPanelButtonCloseAll").PerformClick();
                Application.DoEvents();

                Assert.Empty(viewer.FileList.Items);
                Assert.False(viewer.Visible);
                // The start page lists the closed file: one of its nested controls carries the
                // path as its Tag.
                Assert.Contains(path, Controls(TestSupport.Get<Control>(form, "startupControl")).Select(c => c.Tag));
            }
        }

        [Fact]
        public void Save_as_writes_a_PDF_copy_under_the_name_typed_without_its_extension()
        {
            string path = TestSupport.MakePdf("saveas.pdf", "a", "b");
            string copy = Path.Combine(TestSupport.Folder, "saveas-copy.pdf");
            using (BelsaTra.Program.MainForm form = TestSupport.StartMainForm(path))
            {
                // The path is typed without its extension, for example saveas-copy, and the saved
                // file is expected at saveas-copy.pdf. PdfPig then counts its two pages.
                Type(Path.ChangeExtension(copy, null), () => TestSupport.Call(form, "SaveFileAs"));

                using (var saved = UglyToad.PdfPig.PdfDocument.Open(copy))
                    Assert.Equal(2, saved.NumberOfPages);
            }
        }

        [Fact]
        public void Recent_file_is_kept_across_runs_and_offered_in_the_Office_menu()
        {
            string first = TestSupport.MakePdf("recent.pdf", "a");
            string second = TestSupport.MakePdf("other.pdf", "b");
            // The first run only opens and disposes the form, so the file is recorded as recent.
            using (TestSupport.StartMainForm(first))
            {
            }
            // Clears the static current field by reflection so the second start cannot reuse the
            // first run's in-memory options.
            typeof(OptionsStorage).GetField("current", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            using (BelsaTra.Program.MainForm form = TestSupport.StartMainForm(second))
            {
                RibbonControlAdv ribbon = TestSupport.Get<RibbonControlAdv>(form, "ribbonControlAdv1");
                // Calls the Opening handler directly to fill the menu's aux items without showing
                // the menu. First throws if no item has the first path as its Tag.
                TestSupport.Call(form, "OfficeMenu_Opening", ribbon.OfficeMenu, new CancelEventArgs());
                ToolStripItem item = ribbon.OfficeMenu.AuxItems.Cast<ToolStripItem>().First(i => (string)i.Tag == first);
                item.PerformClick();
                Application.DoEvents();

                Assert.Equal(first, TestSupport.Get<PdfViewer>(form, "pdfViewer1").OriginalPath);
            }
        }

        [Fact]
        public void Damaged_file_is_marked_bad_and_kept_out_of_the_recent_list()
        {
            string good = TestSupport.MakePdf("good.pdf", "a");
            string bad = Path.Combine(TestSupport.Folder, "text.pdf");
            File.WriteAllText(bad, "not a PDF");
            BelsaTra.Program.MainForm form = null;
            // Startup is wrapped so the dialog expected for the damaged file is answered with OK.
            // The form is assigned inside the lambda and disposed afterwards.
            TestSupport.Answer(DialogResult.OK, () => form = TestSupport.StartMainForm(good, bad));
            using (form)
            {
                // Row 1 is the damaged file, still listed but flagged through the FileListData in
                // its Tag.
                ListViewItem row = TestSupport.Get<PdfViewer>(form, "pdfViewer1").FileList.Items[1];

                Assert.True(((FileListData)row.Tag).BadItem);
                Assert.Contains(good, OptionsStorage.Current.MRUList);
                Assert.DoesNotContain(bad, OptionsStorage.Current.MRUList);
            }
        }

        [Fact]
        public void Dropping_the_same_file_twice_lists_it_once()
        {
            string path = TestSupport.MakePdf("dropped.pdf", "a");
            using (BelsaTra.Program.MainForm form = TestSupport.StartMainForm())
            {
                var data = new DataObject(DataFormats.FileDrop, new[] { path, path });
                var drag = new DragEventArgs(data, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy);
                // The drop data holds the same path twice. DragEnter runs before DragDrop on the
                // same event arguments, as in a real drag.
                TestSupport.Call(form, "MainForm_DragEnter", form, drag);
                TestSupport.Call(form, "MainForm_DragDrop", form, drag);
                Application.DoEvents();

                Assert.Single(TestSupport.Get<PdfViewer>(form, "pdfViewer1").FileList.Items);
            }
        }

        [Fact]
        public void Protected_PDF_asks_for_its_password_and_opens_as_its_user()
        {
            string path = Path.Combine(TestSupport.Folder, "protected.pdf");
            // Here gives the folder this source file had at compile time, so the fixture is copied
            // from beside the test source.
            File.Copy(Path.Combine(Here(), "protected.pdf"), path, true);
            BelsaTra.Program.MainForm form = null;
            // The password prompt is answered with u.
            Type("u", () => form = TestSupport.StartMainForm(path));
            using (form)
            {
                PdfViewer viewer = TestSupport.Get<PdfViewer>(form, "pdfViewer1");

                Assert.Equal("u", ((FileListData)viewer.FileList.Items[0].Tag).Password);
                Assert.Equal(AuthenticationModeType.User, viewer.Model.ReadOnlyInfo.AuthenticationMode);
                Assert.Equal(EncryptionAlgorithm.Rc4_128, viewer.Model.ReadOnlyInfo.EncryptionAlgorithm);
            }
        }

        /// <summary>
        /// The compiler fills CallerFilePath in at each call site.
        /// </summary>
        private static string Here([CallerFilePath] string file = null)
        {
            return Path.GetDirectoryName(file);
        }

        /// <summary>
        /// Lazy depth-first walk: each control is followed by all its descendants.
        /// </summary>
        private static IEnumerable<Control> Controls(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Controls(c)));
        }

        /// <summary>Types text into the next modal dialog's text or file-name box and accepts it.</summary>
        private static void Type(string text, System.Action act)
        {
            // The timer ticks on the UI thread while act blocks in a modal loop. Forms open before
            // act are recorded, so only a newly shown modal form counts.
            Timer timer = new Timer { Interval = 200 };
            List<Form> before = Application.OpenForms.Cast<Form>().ToList();
            int seen = 0;
            timer.Tick += delegate
            {
                // Mono's file dialog fills its view after it shows: it is answered a few ticks later.
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => !before.Contains(f) && f.Modal && f.Visible);
                // seen counts the ticks with the dialog present, so the dialog is answered on the
                // fourth, about 800 ms after it appears.
                if (dialog != null && ++seen >= 4)
                {
                    timer.Stop();
                    // The text goes to the first text box or editable combo box in tree order.
                    // AcceptButton must be a Button, or the cast throws.
                    Controls(dialog).First(c => c is TextBox || (c as ComboBox)?.DropDownStyle == ComboBoxStyle.DropDown).Text = text;
                    ((Button)dialog.AcceptButton).PerformClick();
                }
            };
            timer.Start();
            try
            {
                act();
            }
            finally
            {
                // Disposing in finally stops the timer even when act throws or no dialog appeared,
                // so it cannot fire into later tests.
                timer.Dispose();
            }
        }

        [Fact]
        public void Cancelling_a_recent_files_password_keeps_the_open_file_as_it_was()
        {
            string open = TestSupport.MakePdf("kept.pdf", "a", "b");
            string locked = TestSupport.Protected("recent-locked.pdf");
            using (BelsaTra.Program.MainForm form = TestSupport.StartMainForm(open))
            {
                // DoMRUItem gets a button whose Tag is a protected file, and the password prompt
                // is cancelled. The checks show that the open file, its page count and the list
                // are unchanged.
                TestSupport.Answer(DialogResult.Cancel, () => TestSupport.Call(form, "DoMRUItem", new ToolStripButton { Tag = locked }));
                PdfViewer viewer = TestSupport.Get<PdfViewer>(form, "pdfViewer1");

                Assert.Equal(open, viewer.OriginalPath);
                Assert.Equal(2, viewer.PageCount);
                Assert.Equal(new[] { "kept.pdf" }, viewer.FileList.Items.Cast<ListViewItem>().Select(i => i.Text));
            }
        }
    }
}
