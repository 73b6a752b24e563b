/*
 * Tests PDF-to-Word conversion through the main form. Open starts a form and loads PDFs with
 * OpenPDFFilesInViewer. Each test then calls DoConvert by reflection, clicks the batch button or a
 * context-menu item, and checks the .docx or .rtf written next to the source with the Open XML
 * SDK, along with the status column of the viewer's file list. OptionsStorage.Current is
 * process-wide state, so the constructor and Dispose both reset it: every test starts with DocX
 * output, no prompts, no overwrite and no chosen folder. Dialogs are answered with
 * TestSupport.Fill, TestSupport.Answer or OptionsTests.Dialogs while the triggering call runs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using BelsaTra.App.Options;
using DocumentFormat.OpenXml.Packaging;
using SolidFramework.Converters.Plumbing;
using SolidFramework.Forms;
using SolidFramework.Model.Pdf.Pages;
using Xunit;

using W = DocumentFormat.OpenXml.Wordprocessing;

namespace BelsaTra.Tests
{
    public class ConvertTests : IDisposable
    {
        public ConvertTests()
        {
            // xUnit creates a new instance for each test and disposes it afterwards, so this call
            // resets the options before every test as well as after it, whatever another class
            // left behind.
            Dispose();
        }

        public void Dispose()
        {
            OptionsStorage.Current.WordDocType = WordDocumentType.DocX;
            OptionsStorage.Current.PromptForPageRange = false;
            OptionsStorage.Current.PromptForOptions = false;
            OptionsStorage.Current.OverwriteFile = false;
            // An empty folder makes GetOutputDirectory fall back to the source's folder, which is
            // why each output is looked for at Path.ChangeExtension of its PDF.
            OptionsStorage.Current.CurrentSelectedFolder = "";
        }

        private static BelsaTra.Program.MainForm Open(params string[] files)
        {
            BelsaTra.Program.MainForm form = TestSupport.StartMainForm();
            TestSupport.Call(form, "OpenPDFFilesInViewer", new List<string>(files), false);
            // DoEvents lets the viewer finish loading the files before a test touches the file
            // list or the model.
            Application.DoEvents();
            return form;
        }

        private static string Text(string docx)
        {
            // The body's InnerText joins the text of all runs, so a phrase split across runs still
            // matches.
            using (WordprocessingDocument doc = WordprocessingDocument.Open(docx, false))
                return doc.MainDocumentPart.Document.Body.InnerText;
        }

        private static ListView FileList(BelsaTra.Program.MainForm form)
        {
            // Each row of this list is one opened file, and SubItems[1] holds its conversion
            // status ("Success" or "Failed").
            return TestSupport.Get<PdfViewer>(form, "pdfViewer1").FileList;
        }

        [Fact]
        public void Convert_writes_a_docx_with_each_pages_text_a_page_break_and_the_trial_mark()
        {
            string pdf = TestSupport.MakePdf("single.pdf", "first page", "second page");
            using (BelsaTra.Program.MainForm form = Open(pdf))
            {
                TestSupport.Call(form, "DoConvert", false, false);

                using (WordprocessingDocument doc = WordprocessingDocument.Open(Path.ChangeExtension(pdf, ".docx"), false))
                {
                    W.Body body = doc.MainDocumentPart.Document.Body;
                    Assert.Contains("first page", body.InnerText);
                    Assert.Contains("second page", body.InnerText);
                    // Exactly one break of type Page must exist, the one between the two pages;
                    // breaks without a type do not satisfy the predicate and are ignored.
                    Assert.Single(body.Descendants<W.Break>(), b => b.Type != null && b.Type.Value == W.BreakValues.Page);
                    // The single image part is what the test takes as the trial mark.
                    Assert.Single(doc.MainDocumentPart.ImageParts);
                }
                Assert.Equal("Success", FileList(form).Items[0].SubItems[1].Text);
            }
        }

        [Fact]
        public void Convert_writes_rtf_when_the_Word_format_option_says_so()
        {
            string pdf = TestSupport.MakePdf("format.pdf", "rich text page");
            using (BelsaTra.Program.MainForm form = Open(pdf))
            {
                // The option is changed after the form has opened, and is read when DoConvert
                // runs.
                OptionsStorage.Current.WordDocType = WordDocumentType.Rtf;
                TestSupport.Call(form, "DoConvert", false, false);

                Assert.Contains("rich text page", File.ReadAllText(Path.ChangeExtension(pdf, ".rtf")));
                // The Rtf setting must replace the .docx output, not add an .rtf beside it.
                Assert.False(File.Exists(Path.ChangeExtension(pdf, ".docx")));
            }
        }

        [Fact]
        public void Batch_button_converts_every_checked_file_and_shows_each_status()
        {
            string a = TestSupport.MakePdf("batch-a.pdf", "alpha text");
            string b = TestSupport.MakePdf("batch-b.pdf", "beta text");
            using (BelsaTra.Program.MainForm form = Open(a, b))
            {
                ListView list = FileList(form);
                list.Items[0].Checked = true;
                list.Items[1].Checked = true;
                // DoEvents lets the list handle the check changes before the batch button reads
                // which rows are checked.
                Application.DoEvents();
                TestSupport.Get<ToolStripButton>(form, "batchConvertButton").PerformClick();
                Application.DoEvents();

                Assert.Contains("alpha text", Text(Path.ChangeExtension(a, ".docx")));
                Assert.Contains("beta text", Text(Path.ChangeExtension(b, ".docx")));
                Assert.Equal(new[] { "Success", "Success" }, list.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text));
            }
        }

        [Fact]
        public void Page_range_prompt_converts_only_the_pages_typed()
        {
            string pdf = TestSupport.MakePdf("range.pdf", "page one", "page two", "page three");
            using (BelsaTra.Program.MainForm form = Open(pdf))
            {
                OptionsStorage.Current.PromptForPageRange = true;
                // Fill types "2-3" into the range prompt that DoConvert shows, so pages two and
                // three are converted and page one is not.
                TestSupport.Fill("TextBoxRange", "2-3", () => TestSupport.Call(form, "DoConvert", false, false));

                string text = Text(Path.ChangeExtension(pdf, ".docx"));
                Assert.DoesNotContain("page one", text);
                Assert.Contains("page two", text);
                Assert.Contains("page three", text);
            }
        }

        [Fact]
        public void Convert_selected_from_the_page_view_menu_converts_only_the_marquee_area()
        {
            string pdf = TestSupport.MakePdf("area.pdf", "area words");
            using (BelsaTra.Program.MainForm form = Open(pdf))
            {
                PdfViewer viewer = TestSupport.Get<PdfViewer>(form, "pdfViewer1");
                // The area is only 40 wide from x 60, and it is expected to take in "area" but not
                // the following "words".
                viewer.Model.PageSelections.Add(new PageSelection(viewer.Model.GetPageHolder(0), new RectangleF(60, 100, 40, 40)));
                // The menu is shown so its item is clicked in a shown menu, and it is closed again
                // afterwards so it does not linger for later tests.
                viewer.PageViewContextMenu.Show(viewer, Point.Empty);
                viewer.PageViewContextMenu.Items["myConvertStripMenuItem"].PerformClick();
                viewer.PageViewContextMenu.Close();
                Application.DoEvents();

                string text = Text(Path.ChangeExtension(pdf, ".docx"));
                Assert.Contains("area", text);
                Assert.DoesNotContain("words", text);
            }
        }

        [Fact]
        public void Convert_selected_from_the_thumbnails_menu_converts_only_the_selected_pages()
        {
            string pdf = TestSupport.MakePdf("selected-pages.pdf", "thumb one", "thumb two");
            using (BelsaTra.Program.MainForm form = Open(pdf))
            {
                PdfViewer viewer = TestSupport.Get<PdfViewer>(form, "pdfViewer1");
                // Only the second thumbnail is selected, so "thumb one" must be missing from the
                // output.
                viewer.Thumbnails.Items[1].Selected = true;
                Application.DoEvents();
                viewer.Thumbnails.ContextMenuStrip.Show(viewer.Thumbnails, Point.Empty);
                viewer.Thumbnails.ContextMenuStrip.Items["myConvertStripMenuItem"].PerformClick();
                viewer.Thumbnails.ContextMenuStrip.Close();
                Application.DoEvents();

                string text = Text(Path.ChangeExtension(pdf, ".docx"));
                Assert.DoesNotContain("thumb one", text);
                Assert.Contains("thumb two", text);
            }
        }

        [Fact]
        public void Office_mode_writes_its_target_and_closes()
        {
            string pdf = TestSupport.MakePdf("office.pdf", "from word");
            string target = Path.Combine(TestSupport.Folder, "office-target.docx");
            // Office mode is built with OfficeCalledType.Pdf and an explicit target path. It is
            // not wrapped in using because the conversion itself must dispose the form, as the
            // final assertion checks.
            BelsaTra.Program.MainForm form = new BelsaTra.Program.MainForm(BelsaTra.Program.OfficeCalledType.Pdf, target);
            form.Show();
            TestSupport.Call(form, "OpenPDFFilesInViewer", new List<string> { pdf }, false);
            TestSupport.Call(form, "DoConvert", false, false);

            Assert.Contains("from word", Text(target));
            Assert.True(form.IsDisposed);
        }

        [Theory]
        [InlineData(DialogResult.No)]
        [InlineData(DialogResult.Cancel)]
        public void Existing_target_answered_No_or_Cancel_is_left_as_it_was(DialogResult answer)
        {
            // The answer is part of the file name so the two theory cases do not share files.
            string pdf = TestSupport.MakePdf("exists-" + answer + ".pdf", "new text");
            string docx = Path.ChangeExtension(pdf, ".docx");
            // The existing "old" content triggers the overwrite question, because Dispose left
            // OverwriteFile false.
            File.WriteAllText(docx, "old");
            using (BelsaTra.Program.MainForm form = Open(pdf))
            {
                TestSupport.Answer(answer, () => TestSupport.Call(form, "DoConvert", false, false));

                Assert.Equal("old", File.ReadAllText(docx));
            }
        }

        [Theory]
        [InlineData("PromptForPageRange")]
        [InlineData("PromptForOptions")]
        public void Cancel_at_the_page_range_or_options_prompt_writes_nothing(string option)
        {
            string pdf = TestSupport.MakePdf("prompt-" + option + ".pdf", "one", "two");
            using (BelsaTra.Program.MainForm form = Open(pdf))
            {
                // Reflection sets whichever bool property the case names, so one test covers both
                // prompts; Dispose turns it off again.
                typeof(OptionsStorage).GetProperty(option).SetValue(OptionsStorage.Current, true);
                TestSupport.Answer(DialogResult.Cancel, () => TestSupport.Call(form, "DoConvert", false, false));

                Assert.False(File.Exists(Path.ChangeExtension(pdf, ".docx")));
            }
        }

        [Fact]
        public void Batch_asks_for_a_missing_password_and_converts_with_it()
        {
            string plain = TestSupport.MakePdf("retry-plain.pdf", "open text");
            string locked = TestSupport.Protected("retry-locked.pdf");
            using (BelsaTra.Program.MainForm form = Open(plain, locked))
            {
                ListView list = FileList(form);
                list.Items[0].Checked = true;
                list.Items[1].Checked = true;
                // Passing true converts the checked rows. Only the locked file prompts, and the
                // typed "user" lets it convert, so both rows end as Success.
                TestSupport.Fill("TextBoxPassword", "user", () => TestSupport.Call(form, "DoConvert", true, false));

                Assert.Contains("secret words", Text(Path.ChangeExtension(locked, ".docx")));
                Assert.Equal(new[] { "Success", "Success" }, list.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text));
            }
        }

        [Fact]
        public void User_password_file_that_forbids_extraction_asks_for_the_owner_password()
        {
            string locked = TestSupport.Protected("owner.pdf");
            BelsaTra.Program.MainForm form = null;
            // The file needs its user password just to open, so Open runs inside Fill.
            TestSupport.Fill("Password", "user", () => form = Open(locked));
            using (form)
            {
                string docx = Path.ChangeExtension(locked, ".docx");
                // Cancelling the owner prompt must leave no output; the second DoConvert then
                // shows the prompt again, and "owner" lets it write.
                TestSupport.Answer(DialogResult.Cancel, () => TestSupport.Call(form, "DoConvert", false, false));
                Assert.False(File.Exists(docx));

                TestSupport.Fill("TextBoxPassword", "owner", () => TestSupport.Call(form, "DoConvert", false, false));
                Assert.Contains("secret words", Text(docx));
            }
        }

        [Fact]
        public void A_target_that_cannot_be_written_shows_the_failure_message_and_the_next_convert_works()
        {
            string pdf = TestSupport.MakePdf("unwritable.pdf", "later text");
            using (BelsaTra.Program.MainForm form = Open(pdf))
            {
                // "/proc" exists, so GetOutputDirectory keeps it rather than falling back to the
                // source folder, and writing the output there fails.
                OptionsStorage.Current.CurrentSelectedFolder = "/proc";
                string message = null;
                OptionsTests.Dialogs(d =>
                {
                    // Only the message dialog has a "Content" control: its text is kept and OK
                    // closes it. Other dialogs get None, which leaves a modal dialog open. Keeping
                    // the earlier message means later ticks with no match do not erase it.
                    Control content = d.Controls.Find("Content", true).FirstOrDefault();
                    message = content?.Text ?? message;
                    return content == null ? DialogResult.None : DialogResult.OK;
                }, () => TestSupport.Call(form, "DoConvert", false, false));

                Assert.Contains("access rights", message);
                Assert.Equal("Failed", FileList(form).Items[0].SubItems[1].Text);
                // Clearing the folder sends the next output beside the source, showing that the
                // failure left the form able to convert again.
                OptionsStorage.Current.CurrentSelectedFolder = "";
                TestSupport.Call(form, "DoConvert", false, false);
                Assert.Contains("later text", Text(Path.ChangeExtension(pdf, ".docx")));
            }
        }

        [Fact]
        public void Batch_marks_a_target_that_cannot_be_written_Failed_and_converts_the_others()
        {
            string a = TestSupport.MakePdf("unwritable-a.pdf", "written text");
            string b = TestSupport.MakePdf("unwritable-b.pdf", "lost text");
            // A symbolic link at b's output path points into a nonexistent /proc directory, so
            // writing b's target fails while a's succeeds; -sf replaces any link from an earlier
            // run.
            Process.Start("ln", "-sf /proc/missing/b.docx \"" + Path.ChangeExtension(b, ".docx") + "\"").WaitForExit();
            using (BelsaTra.Program.MainForm form = Open(a, b))
            {
                ListView list = FileList(form);
                list.Items[0].Checked = true;
                list.Items[1].Checked = true;
                // Yes answers any question the batch asks along the way.
                TestSupport.Answer(DialogResult.Yes, () => TestSupport.Call(form, "DoConvert", true, false));

                Assert.Contains("written text", Text(Path.ChangeExtension(a, ".docx")));
                Assert.Equal(new[] { "Success", "Failed" }, list.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text));
            }
        }

        /// <summary>
        /// Each case pairs extra page-dictionary entries with an area, in viewer page coordinates,
        /// that should enclose only the bottom line once the page is rotated or cropped.
        /// </summary>
        [Theory]
        [InlineData("<< /Rotate 90 >>", 140, 140, 35, 160)]
        [InlineData("<< /CropBox [100 100 500 800] >>", 40, 630, 200, 30)]
        public void A_turned_or_cropped_page_converts_in_reading_order_and_an_area_around_a_line_gives_that_line(string entries, float x, float y, float width, float height)
        {
            string pdf = Path.Combine(TestSupport.Folder, "turned-" + x + ".pdf");
            // The PostScript draws two 14-point lines at heights 700 and 150, then uses pdfmark to
            // add the case's entries to that page's dictionary.
            File.WriteAllText(pdf + ".ps", "/Helvetica findfont 14 scalefont setfont 150 700 moveto (Top area words) show 150 150 moveto (Bottom area words) show [ {ThisPage} " + entries + " /PUT pdfmark showpage");
            // Automatic page rotation is switched off, so only the /Rotate entry turns the page.
            TestSupport.Gs("-sDEVICE=pdfwrite -dAutoRotatePages=/None -o \"" + pdf + "\" \"" + pdf + ".ps\"");
            string docx = Path.ChangeExtension(pdf, ".docx");
            using (BelsaTra.Program.MainForm form = Open(pdf))
            {
                TestSupport.Call(form, "DoConvert", false, false);
                // The whole-page conversion must keep top-to-bottom reading order despite the
                // rotation or crop.
                Assert.Matches("Top area words.*Bottom area words", Text(docx));
                // The first output is deleted so the area conversion writes a fresh file, with no
                // overwrite question.
                File.Delete(docx);

                PdfViewer viewer = TestSupport.Get<PdfViewer>(form, "pdfViewer1");
                viewer.Model.PageSelections.Add(new PageSelection(viewer.Model.GetPageHolder(0), new RectangleF(x, y, width, height)));
                viewer.PageViewContextMenu.Show(viewer, Point.Empty);
                viewer.PageViewContextMenu.Items["myConvertStripMenuItem"].PerformClick();
                viewer.PageViewContextMenu.Close();
                Application.DoEvents();

                Assert.Contains("Bottom area words", Text(docx));
                // The area conversion must hold the bottom line and nothing of the top line.
                Assert.DoesNotContain("Top", Text(docx));
            }
        }
    }
}
