/*
 * Shows a read-only text report of the product version, program location, user folder, settings
 * and log files, license state, edition and enabled features. A checkbox at the bottom switches
 * logging on or off. Each path line notes when its folder or file is absent, and the checkbox
 * writes straight into the application data.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace BelsaTra.Program
{
    /// <summary>
    /// The diagnostics window (/E): what the program finds at start, the features this build
    /// has on, and the logging switch.
    /// </summary>
    public class Diagnostics : Form
    {
        private readonly BelsaTra.App.Application app;
        private readonly CheckBox logging = new CheckBox();

        public Diagnostics(ref BelsaTra.App.Application app, ref Capabilities capabilities)
        {
            this.app = app;
            Capabilities features = capabilities;
            Text = app.ProductName;
            Icon = Properties.Resources.appicon;
            ClientSize = new System.Drawing.Size(520, 420);
            StartPosition = FormStartPosition.CenterScreen;

            TextBox report = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Fill };
            // The last line uses reflection to list the name of every bool property of the
            // capabilities object whose value is true, joined by commas; with none true it ends
            // after the label.
            report.Lines = new string[]
            {
                app.ProductName + " " + app.CompleteVersion,
                "Program: " + typeof(Diagnostics).Assembly.Location,
                "User folder: " + app.UserPath + (Directory.Exists(app.UserPath) ? "" : " (missing)"),
                "Settings file: " + App.Options.OptionsStorage.FilePath + (File.Exists(App.Options.OptionsStorage.FilePath) ? "" : " (not yet written)"),
                "Log file: " + app.LogPath + (File.Exists(app.LogPath) ? "" : " (none)"),
                "Licensed: " + app.VerifyUser(),
                "Edition: " + capabilities.SolidApplication,
                "Features on: " + string.Join(", ", Array.ConvertAll(
                    Array.FindAll(typeof(BelsaTra.App.Capabilities).GetProperties(), p => p.PropertyType == typeof(bool) && (bool)p.GetValue(features)),
                    p => p.Name))
            };

            logging.Text = "Logging";
            logging.Checked = app.AppData.EnableLogging;
            logging.Dock = DockStyle.Bottom;
            logging.CheckedChanged += new EventHandler(logging_CheckedChanged);

            // The filling report is added before the docked checkbox, so the checkbox claims the
            // bottom edge first and the report fills only the space left.
            Controls.Add(report);
            Controls.Add(logging);
        }

        private void logging_CheckedChanged(object sender, EventArgs e)
        {
            app.AppData.EnableLogging = logging.Checked;
            // Flags the data as changed and then applies the new setting at once, without waiting
            // for the window to close.
            app.AppData.IsModified = true;
            app.UpdateLogging();
        }
    }
}
