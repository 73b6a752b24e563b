/*
 * Tests the image-mode window, which collects pages as thumbnails and saves them to a Word target.
 * Each test builds the form through StartOfficeForm and feeds it pages, either by invoking
 * OpenThumbnailsFile by name or by clicking ribbon buttons. Pump waits for work that finishes on
 * later turns of the message loop. The checks read the thumbnail page count, whether the form was
 * disposed, and the written document.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using DocumentFormat.OpenXml.Packaging;
using Xunit;

namespace BelsaTra.Tests
{
    public class ThumbnailsTests
    {
        /// <summary>
        /// Sets the application language before building the form in Image mode for the given
        /// target path. It then shows the form and runs one DoEvents, so messages queued by Show
        /// are handled before the test acts.
        /// </summary>
        private static BelsaTra.Program.MainForm StartOfficeForm(string target)
        {
            BelsaTra.App.Application.Instance.SetupApplicationLanguage();
            BelsaTra.Program.MainForm form = new BelsaTra.Program.MainForm(BelsaTra.Program.OfficeCalledType.Image, target);
            form.Show();
            Application.DoEvents();
            return form;
        }

        /// <summary>
        /// Runs the message loop every 20 ms until done returns true or 20 seconds pass. It returns
        /// silently on timeout, so the caller's assertions report the failure.
        /// </summary>
        private static void Pump(Func<bool> done)
        {
            DateTime end = DateTime.Now.AddSeconds(20);
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Writes a solid red 200 by 100 PNG into the test folder and returns its path.
        /// </summary>
        private static string MakePng(string name)
        {
            string path = Path.Combine(TestSupport.Folder, name);
            using (Bitmap bitmap = new Bitmap(200, 100))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                    g.Clear(Color.Red);
                bitmap.Save(path, ImageFormat.Png);
            }
            return path;
        }

        [Fact]
        public void Import_a_PDF_and_an_image_then_Save_to_Word_writes_the_target_and_closes()
        {
            string target = Path.Combine(TestSupport.Folder, "thumbs.docx");
            // The form is not in a using block because saving is expected to close and dispose it,
            // which the test asserts.
            BelsaTra.Program.MainForm form = StartOfficeForm(target);
            TestSupport.Call(form, "OpenThumbnailsFile", TestSupport.MakePdf("thumbs.pdf", "First page text", "Second page text"), 0, false);
            string png = Path.Combine(TestSupport.Folder, "thumbs.png");
            TestSupport.Gs("-sDEVICE=pngmono -r20 -o \"" + png + "\" \"" + TestSupport.MakePdf("thumbs-scan.pdf", "scanned") + "\"");
            TestSupport.Call(form, "OpenThumbnailsFile", png, 2, false);
            // Three pages: the two from the PDF plus one for the image.
            Assert.Equal(3, form.ThumbnailsView.Model.PagesCount);

            TestSupport.Get<ToolStripSplitButton>(form, "toolStripSavetoWord").PerformButtonClick();
            Pump(() => form.IsDisposed);

            Assert.True(form.IsDisposed);
            using (WordprocessingDocument doc = WordprocessingDocument.Open(target, false))
            {
                string text = doc.MainDocumentPart.Document.Body.InnerText;
                Assert.Contains("First page text", text);
                Assert.Contains("Second page text", text);
                Assert.Equal(2, doc.MainDocumentPart.ImageParts.Count());
            }
        }

        [Fact]
        public void Scan_adds_the_scanners_page()
        {
            using (BelsaTra.Program.MainForm form = StartOfficeForm(Path.Combine(TestSupport.Folder, "scan.docx")))
            {
                TestSupport.Get<ToolStripButton>(form, "toolStripSplitButtonStartScan").PerformClick();
                // Waits until the scanned page arrives and disableCount, read by name, is back to
                // 0. The asserts repeat both conditions, so a timeout still fails visibly.
                Pump(() => form.ThumbnailsView.Model.PagesCount == 1 && TestSupport.Get<int>(form, "disableCount") == 0);

                Assert.Equal(1, form.ThumbnailsView.Model.PagesCount);
                Assert.Equal(0, TestSupport.Get<int>(form, "disableCount"));
            }
        }

        [Fact]
        public void Closing_with_unsaved_pages_and_answering_Cancel_keeps_the_window()
        {
            using (BelsaTra.Program.MainForm form = StartOfficeForm(Path.Combine(TestSupport.Folder, "cancel.docx")))
            {
                TestSupport.Call(form, "OpenThumbnailsFile", MakePng("cancel.png"), 0, false);

                TestSupport.Answer(DialogResult.Cancel, form.Close);

                Assert.True(form.Visible);
                Assert.Equal(1, form.ThumbnailsView.Model.PagesCount);
                // Empties the model so the form holds no unsaved pages when the using block
                // disposes it.
                form.ThumbnailsView.Model.Clear();
            }
        }
    }
}
