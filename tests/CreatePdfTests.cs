/*
 * Tests that Ctrl+N turns an image into a new PDF. The test saves a blank 200 by 100 PNG and sends
 * Ctrl+N to ProcessCmdKey. Pick answers the file dialog that opens, and the test then checks that
 * the viewer shows the new PDF and that PdfPig reads one page, a creation date and the trial
 * mark's text.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using SolidFramework.Forms;
using Xunit;

namespace BelsaTra.Tests
{
    public class CreatePdfTests
    {
        [Fact]
        public void CtrlN_turns_a_png_into_a_one_page_trial_marked_pdf_that_opens_in_the_viewer()
        {
            string png = Path.Combine(TestSupport.Folder, "created.png");
            using (Bitmap bitmap = new Bitmap(200, 100))
                bitmap.Save(png, ImageFormat.Png);
            using (BelsaTra.Program.MainForm form = TestSupport.StartMainForm())
            {
                // The Message is empty; the shortcut is chosen by the keys argument alone.
                Pick(png, () => TestSupport.Call(form, "ProcessCmdKey", new Message(), Keys.Control | Keys.N));
                // The PDF is expected beside the PNG with the same name.
                string pdf = Path.ChangeExtension(png, ".pdf");
                Assert.Equal(pdf, TestSupport.Get<PdfViewer>(form, "pdfViewer1").OriginalPath);
                using (var doc = UglyToad.PdfPig.PdfDocument.Open(pdf))
                {
                    Assert.Equal(1, doc.NumberOfPages);
                    Assert.NotNull(doc.Information.CreationDate);
                    Assert.Contains(form.GetTrialTextWatermark().Text, doc.GetPage(1).Text);
                }
            }
        }

        private static void Pick(string file, System.Action act)
        {
            // act blocks while the modal dialog is open, so the timer answers it from the message
            // loop every 200 ms.
            Timer timer = new Timer { Interval = 200 };
            int seen = 0;
            timer.Tick += delegate
            {
                // Mono's file dialog fills its view after it shows: it is answered a few ticks later.
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.Visible && f.AcceptButton != null);
                // A dialog is answered only on the fourth tick that sees it, about 800 ms after it
                // shows.
                if (dialog == null || ++seen < 4)
                    return;
                timer.Stop();
                // The editable drop-down combo is taken to be the file-name box, and the accept
                // button then confirms the typed path.
                dialog.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
                ((Button)dialog.AcceptButton).PerformClick();
            };
            timer.Start();
            act();
            timer.Dispose();
        }
    }
}
