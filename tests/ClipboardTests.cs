/*
 * Tests that the copy commands put text, RTF, bitmap and HTML on the clipboard, and reads the
 * results back as files. The static constructor sets BELSATRA_CLIPBOARD_DIR before any test starts
 * a form, and the tests then read one file per clipboard format from that folder. Each test builds
 * or protects a PDF with TestSupport, starts the main form, and selects a thumbnail or adds a
 * marquee area. It then copies through the thumbnail menu's OnItemClicked, the Copy toolbar
 * button, or the form's copy methods called by reflection. Password prompts are answered by
 * TestSupport.Fill while the triggering call runs.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using SolidFramework.Forms;
using SolidFramework.Model.Pdf.Pages;
using SolidFramework.Plumbing;
using Xunit;

namespace BelsaTra.Tests
{
    public class ClipboardTests
    {
        private static readonly string Dir = Path.Combine(TestSupport.Folder, "clipboard");

        /// <summary>
        /// A static constructor runs before the class's first test is created, so every main form
        /// started here already sees the variable when it copies.
        /// </summary>
        static ClipboardTests()
        {
            Environment.SetEnvironmentVariable("BELSATRA_CLIPBOARD_DIR", Dir);
        }

        private static string Read(string format)
        {
            // The CF_UNICODETEXT file is decoded as UTF-16 (Encoding.Unicode) and the other
            // formats as UTF-8. Trailing NUL characters are trimmed so that a terminated clipboard
            // string compares equal to the plain expected text.
            return File.ReadAllText(Path.Combine(Dir, format), format == "CF_UNICODETEXT" ? Encoding.Unicode : Encoding.UTF8).TrimEnd('\0');
        }

        [Fact]
        public void Copy_of_a_thumbnail_selection_puts_that_pages_text_and_rtf_on_the_clipboard()
        {
            string pdf = TestSupport.MakePdf("copy-pages.pdf", "First page", "Second page");
            using (BelsaTra.Program.MainForm form = TestSupport.StartMainForm(pdf))
            {
                PdfViewer viewer = TestSupport.Get<PdfViewer>(form, "pdfViewer1");
                // Item 1 is the second page, so only "Second page" should be copied, not the first
                // page's text.
                viewer.Thumbnails.Items[1].Selected = true;
                ContextMenuStrip menu = viewer.Thumbnails.ContextMenuStrip;
                // OnItemClicked is invoked by reflection with the Copy item, as a click on that
                // entry would raise it, without having to show the menu.
                TestSupport.Call(menu, "OnItemClicked", new ToolStripItemClickedEventArgs(menu.Items["toolStripMenuItemCopy"]));

                Assert.Equal("Second page", Read("CF_UNICODETEXT"));
                // RTF ends a paragraph with \par; the doubled backslash in the C# literal stands
                // for one backslash.
                Assert.Contains("Second page\\par", Read("Rich Text Format"));
                // Only the prefix of the bitmap entry is checked, not its contents.
                Assert.StartsWith("bitmap ", Read("CF_BITMAP"));
            }
        }

        [Fact]
        public void Copy_of_a_marquee_area_puts_its_text_and_an_html_fragment_with_right_offsets_on_the_clipboard()
        {
            string pdf = TestSupport.MakePdf("copy-area.pdf", "Area text", "Other page");
            using (BelsaTra.Program.MainForm form = TestSupport.StartMainForm(pdf))
            {
                PdfViewer viewer = TestSupport.Get<PdfViewer>(form, "pdfViewer1");
                // The rectangle starts at 60,100 on page 0 and is 300 by 40, and the test expects
                // exactly the words "Area text" from it.
                TestSupport.Call(viewer, "AddMarquee", new PageSelection(viewer.Model.GetPageHolder(0), new RectangleF(60, 100, 300, 40)), false);
                TestSupport.Get<ToolStripButton>(form, "ToolStripButtonCopy").PerformClick();
                // DoEvents lets work queued by the button click finish before the clipboard files
                // are read.
                Application.DoEvents();

                Assert.Equal("Area text", Read("CF_UNICODETEXT"));
                byte[] html = File.ReadAllBytes(Path.Combine(Dir, "HTML Format"));
                // offset finds a header field such as "StartHTML:123" in the whole payload and
                // parses its digits. The offsets are byte positions, so the payload stays a byte
                // array and is decoded by range; for example, with StartFragment 150, the 6 bytes
                // from 150 must read "<body>".
                Func<string, int> offset = name => int.Parse(Regex.Match(Encoding.UTF8.GetString(html), name + ":(\\d+)").Groups[1].Value);
                Assert.Equal("<!DOCTYPE", Encoding.UTF8.GetString(html, offset("StartHTML"), 9));
                // EndHTML must equal the payload length, so no byte, not even a trailing NUL, may
                // follow the HTML.
                Assert.Equal(html.Length, offset("EndHTML"));
                Assert.Equal("<body>", Encoding.UTF8.GetString(html, offset("StartFragment"), 6));
                // The 7 bytes starting 6 before EndFragment must be the closing body tag, which
                // ties the end offset to that tag's position.
                Assert.Equal("</body>", Encoding.UTF8.GetString(html, offset("EndFragment") - 6, 7));
                // The text between the two fragment offsets has to contain the copied words.
                Assert.Contains("Area text", Encoding.UTF8.GetString(html, offset("StartFragment"), offset("EndFragment") - offset("StartFragment")));
            }
        }

        [Fact]
        public void Copy_refuses_an_area_and_a_page_selection_together()
        {
            string pdf = TestSupport.MakePdf("copy-both.pdf", "One", "Two");
            using (BelsaTra.Program.MainForm form = TestSupport.StartMainForm(pdf))
            {
                PdfViewer viewer = TestSupport.Get<PdfViewer>(form, "pdfViewer1");
                // A marquee on page 0 and a selection of page index 1 are set directly on the
                // model, so both are active at once without any UI events.
                viewer.Model.PageSelections = new PageSelectionsCollection { new PageSelection(viewer.Model.GetPageHolder(0), new RectangleF(0, 0, 100, 100)) };
                viewer.Model.Selection = new PagesArray { 1 };

                // Invoking through reflection wraps the thrown exception in
                // TargetInvocationException. The inner exception must be InvalidOperationException
                // for both the page copy and the area copy.
                Assert.IsType<InvalidOperationException>(Assert.Throws<TargetInvocationException>(() => TestSupport.Call(form, "DoCopyPagesToClipBoard")).InnerException);
                Assert.IsType<InvalidOperationException>(Assert.Throws<TargetInvocationException>(() => TestSupport.Call(form, "DoCopyAreaToClipBoard")).InnerException);
            }
        }

        [Fact]
        public void Copy_from_a_PDF_that_forbids_extraction_asks_for_the_owner_password_and_copies_with_it()
        {
            // The test relies on the Protected file opening with "user", yielding "secret words",
            // and, by default, withholding text until "owner" is given.
            string locked = TestSupport.Protected("copy-owner.pdf");
            BelsaTra.Program.MainForm form = null;
            // form is assigned inside the action that Fill runs, because the open-password prompt
            // appears while the form starts; using then disposes whatever form was created.
            TestSupport.Fill("Password", "user", () => form = TestSupport.StartMainForm(locked));
            using (form)
            {
                PdfViewer viewer = TestSupport.Get<PdfViewer>(form, "pdfViewer1");
                viewer.Thumbnails.Items[0].Selected = true;
                ContextMenuStrip menu = viewer.Thumbnails.ContextMenuStrip;
                // The owner-password prompt shows during the copy, so the click runs inside Fill,
                // which types "owner" into it.
                TestSupport.Fill("TextBoxPassword", "owner", () => TestSupport.Call(menu, "OnItemClicked", new ToolStripItemClickedEventArgs(menu.Items["toolStripMenuItemCopy"])));

                Assert.Equal("secret words", Read("CF_UNICODETEXT"));
            }
        }

        [Fact]
        public void Copy_of_an_area_from_a_PDF_opened_with_its_user_password_copies_its_text()
        {
            // With the -4 argument, no owner prompt is filled, so the copy must succeed on the
            // user password alone.
            string locked = TestSupport.Protected("copy-user.pdf", -4);
            BelsaTra.Program.MainForm form = null;
            TestSupport.Fill("Password", "user", () => form = TestSupport.StartMainForm(locked));
            using (form)
            {
                PdfViewer viewer = TestSupport.Get<PdfViewer>(form, "pdfViewer1");
                TestSupport.Call(viewer, "AddMarquee", new PageSelection(viewer.Model.GetPageHolder(0), new RectangleF(60, 100, 300, 40)), false);
                TestSupport.Get<ToolStripButton>(form, "ToolStripButtonCopy").PerformClick();
                Application.DoEvents();

                Assert.Equal("secret words", Read("CF_UNICODETEXT"));
                // The HTML entry must carry the same text as the plain-text entry.
                Assert.Contains("secret words", Read("HTML Format"));
            }
        }
    }
}
