/*
 * Starts the main window with no files and checks the ribbon's first state: the Home tab is
 * selected, the Convert button is visible and labelled for PDF-to-Word conversion, and the Insert
 * tab is hidden.
 */
using System.Windows.Forms;

using Syncfusion.Windows.Forms.Tools;
using Xunit;

namespace BelsaTra.Tests
{
    public class StartTests
    {
        [Fact]
        public void Start_builds_the_main_window_with_the_Home_tabs_Convert_button()
        {
            using (BelsaTra.Program.MainForm form = TestSupport.StartMainForm())
            {
                RibbonControlAdv ribbon = TestSupport.Get<RibbonControlAdv>(form, "ribbonControlAdv1");
                // Controls are looked up by their designer names.
                ToolStripButton convert = TestSupport.Get<ToolStripButton>(form, "ToolStripConvertOnlyButton");

                Assert.Same(TestSupport.Get<ToolStripTabItem>(form, "ToolStripTabItemHome"), ribbon.SelectedTab);
                Assert.True(convert.Visible);
                Assert.Equal("PDF to Word", convert.Text);
                Assert.False(TestSupport.Get<ToolStripTabItem>(form, "ToolStripTabItemInsert").Visible);
            }
        }
    }
}
