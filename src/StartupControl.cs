/*
 * Builds the start page: a top row of command buttons, a list of recent-file buttons filled from
 * the MRU manager, and a bottom link shown while logging is on. Relayout rebuilds the list and
 * sets the link's visibility. It runs on load and again after the link turns logging off, so
 * MRUManager and MRUImage need to be set before the control loads. Clicks on recent files and the
 * logging switch reach the owner through MRUClicked and LoggingChanged.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using BelsaTra.App;
using BelsaTra.App.Options;

namespace BelsaTra.Program
{
    /// <summary>
    /// The start page shown while no document is open: the open, convert, scan and unlock
    /// buttons, the recent files and a notice while logging is on.
    /// </summary>
    public class StartupControl : UserControl
    {
        public class LoggingChangedEventArgs : EventArgs
        {
            public bool Enabled { get; set; }
        }

        /// <summary>
        /// Raised with the clicked recent-file button as sender; its Tag holds the full path.
        /// </summary>
        public event EventHandler MRUClicked;
        public event EventHandler<LoggingChangedEventArgs> LoggingChanged;

        private readonly FlowLayoutPanel commands = new FlowLayoutPanel();
        private readonly FlowLayoutPanel recent = new FlowLayoutPanel();
        private readonly LinkLabel loggingLabel = new LinkLabel();

        public StartupControl()
        {
            UnlockButton = new Button { Text = global.UnlockProduct, AutoSize = true };
            ConvertButton = new Button { AutoSize = true, Image = new Bitmap(32, 32), TextImageRelation = TextImageRelation.ImageBeforeText };
            // The scan button starts hidden.
            ScanButton = new Button { AutoSize = true, Visible = false };
            MRUImage = new Bitmap(16, 16);

            commands.Dock = DockStyle.Top;
            commands.AutoSize = true;
            commands.Padding = new Padding(20);
            commands.Controls.AddRange(new Control[] { ConvertButton, ScanButton, UnlockButton });

            recent.Dock = DockStyle.Fill;
            recent.FlowDirection = FlowDirection.TopDown;
            recent.Padding = new Padding(20, 0, 20, 0);

            loggingLabel.Dock = DockStyle.Bottom;
            loggingLabel.AutoSize = true;
            loggingLabel.Text = global.Warning_ApplicationLoggingOn;
            loggingLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(loggingLabel_LinkClicked);

            // The filling list is added first, so the top row and the bottom link, added after it,
            // claim their edges before it takes the rest.
            Controls.Add(recent);
            Controls.Add(commands);
            Controls.Add(loggingLabel);
        }

        public Button UnlockButton { get; private set; }

        public Button ConvertButton { get; private set; }

        public Button ScanButton { get; private set; }

        public Image MRUImage { get; set; }

        public MRUManager MRUManager { get; set; }

        /// <summary>
        /// Adds a control (the form's own start buttons and labels) to the row of commands.
        /// </summary>
        public void AddCommand(Control control)
        {
            commands.Controls.Add(control);
            // Moves the control to ConvertButton's index, putting it just before that button and
            // keeping earlier additions in order: with Convert, Scan, Unlock, adding X gives X,
            // Convert, Scan, Unlock, and then adding Y gives X, Y, Convert, Scan, Unlock.
            commands.Controls.SetChildIndex(control, commands.Controls.IndexOf(ConvertButton));
        }

        /// <summary>
        /// Rebuilds the recent files from the stored list and shows the logging notice while
        /// logging is on.
        /// </summary>
        public void Relayout()
        {
            loggingLabel.Visible = BelsaTra.App.Application.Instance.AppData.EnableLogging;

            // Old buttons are removed every time, so calling this again does not duplicate
            // entries.
            recent.Controls.Clear();
            // Without a manager the list stays empty, with no title.
            if (MRUManager == null)
                return;

            Label title = new Label { Text = global.Recent_Documents, AutoSize = true, Font = new Font(Font, FontStyle.Bold) };
            recent.Controls.Add(title);
            foreach (string path in MRUManager.GetList(10, OptionsStorage.Current.MRUList, null))
            {
                Button button = new Button();
                button.Text = Path.GetFileName(path);
                button.Tag = path;
                button.Image = MRUImage;
                button.AutoSize = true;
                button.FlatStyle = FlatStyle.Flat;
                button.TextImageRelation = TextImageRelation.ImageBeforeText;
                button.Click += new EventHandler(mruButton_Click);
                recent.Controls.Add(button);
            }
            // The title itself is one control, so a count above 1 means at least one recent file
            // was added.
            title.Visible = recent.Controls.Count > 1;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Relayout();
        }

        private void mruButton_Click(object sender, EventArgs e)
        {
            if (MRUClicked != null)
                MRUClicked(sender, e);
        }

        private void loggingLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            BelsaTra.App.Application app = BelsaTra.App.Application.Instance;
            // Turns logging off, then Relayout hides this notice before listeners hear the new
            // state.
            app.AppData.EnableLogging = false;
            app.UpdateLogging();
            Relayout();
            if (LoggingChanged != null)
                LoggingChanged(this, new LoggingChangedEventArgs { Enabled = false });
        }
    }
}
