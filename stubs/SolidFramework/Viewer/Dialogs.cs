// Stand-in for the commercial PDF SDK, which cannot be had (viewer side): message box, file
// dialogs and progress form built on plain Windows Forms. No page rendering; PDFs go through PdfPig.
using System;
using System.Drawing;
using System.Windows.Forms;
using SolidFramework.Services;

namespace SolidFramework.Forms
{
    /// <summary>A message box with an optional check box ("do this for all files").</summary>
    public class SolidMessageBox
    {
        private readonly IWin32Window owner;

        public SolidMessageBox(IWin32Window owner)
        {
            this.owner = owner;
        }

        public string Content { get; set; }
        public string Text { get; set; }
        public MessageBoxButtons Buttons { get; set; }
        public MessageBoxIcon MessageIcon { get; set; }
        public string CheckBoxText { get; set; }
        public bool CheckBoxChecked { get; set; }

        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return new SolidMessageBox(owner) { Content = text, Text = caption, Buttons = buttons, MessageIcon = icon }.Execute();
        }

        public DialogResult Execute()
        {
            using (var form = new Form())
            {
                form.Text = Text ?? string.Empty;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = owner == null ? FormStartPosition.CenterScreen : FormStartPosition.CenterParent;
                form.MinimizeBox = form.MaximizeBox = form.ShowInTaskbar = false;
                form.AutoSize = true;
                form.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                form.Padding = new Padding(12);
                var layout = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, Dock = DockStyle.Fill };
                var top = new FlowLayoutPanel { AutoSize = true, WrapContents = false };
                Icon icon = IconFor(MessageIcon);
                if (icon != null)
                {
                    top.Controls.Add(new PictureBox { Image = icon.ToBitmap(), Size = new Size(36, 36), SizeMode = PictureBoxSizeMode.CenterImage });
                }
                top.Controls.Add(new Label { Name = "Content", Text = Content ?? string.Empty, AutoSize = true, MaximumSize = new Size(460, 0), Padding = new Padding(4, 8, 4, 8) });
                layout.Controls.Add(top);
                var check = new CheckBox { Name = "CheckBox", Text = CheckBoxText ?? string.Empty, AutoSize = true, Checked = CheckBoxChecked, Visible = !string.IsNullOrEmpty(CheckBoxText) };
                layout.Controls.Add(check);
                var buttons = new FlowLayoutPanel { AutoSize = true, Anchor = AnchorStyles.Right };
                foreach (DialogResult result in ResultsFor(Buttons))
                {
                    var button = new Button { Text = result.ToString(), DialogResult = result, Name = "Button" + result };
                    buttons.Controls.Add(button);
                    if (result == DialogResult.Cancel || Buttons == MessageBoxButtons.OK)
                    {
                        form.CancelButton = button;
                    }
                    if (form.AcceptButton == null)
                    {
                        form.AcceptButton = button;
                    }
                }
                layout.Controls.Add(buttons);
                form.Controls.Add(layout);
                DialogResult answer = owner == null ? form.ShowDialog() : form.ShowDialog(owner);
                CheckBoxChecked = check.Checked;
                return answer;
            }
        }

        private static Icon IconFor(MessageBoxIcon icon)
        {
            switch (icon)
            {
                case MessageBoxIcon.Error: return SystemIcons.Error;
                case MessageBoxIcon.Warning: return SystemIcons.Warning;
                case MessageBoxIcon.Information: return SystemIcons.Information;
                case MessageBoxIcon.Question: return SystemIcons.Question;
                default: return null;
            }
        }

        /// <summary>Buttons in their order from left to right.</summary>
        private static DialogResult[] ResultsFor(MessageBoxButtons buttons)
        {
            switch (buttons)
            {
                case MessageBoxButtons.OKCancel: return new[] { DialogResult.OK, DialogResult.Cancel };
                case MessageBoxButtons.YesNo: return new[] { DialogResult.Yes, DialogResult.No };
                case MessageBoxButtons.YesNoCancel: return new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel };
                case MessageBoxButtons.RetryCancel: return new[] { DialogResult.Retry, DialogResult.Cancel };
                case MessageBoxButtons.AbortRetryIgnore: return new[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore };
                default: return new[] { DialogResult.OK };
            }
        }
    }

    public class SolidOpenFileDialog
    {
        private readonly IWin32Window owner;
        private readonly OpenFileDialog dialog = new OpenFileDialog();

        public SolidOpenFileDialog(IWin32Window owner)
        {
            this.owner = owner;
        }

        public string Filter { get => dialog.Filter; set => dialog.Filter = value; }
        public int FilterIndex { get => dialog.FilterIndex; set => dialog.FilterIndex = value; }
        public bool Multiselect { get => dialog.Multiselect; set => dialog.Multiselect = value; }
        public string InitialDirectory { get => dialog.InitialDirectory; set => dialog.InitialDirectory = value; }
        public string FileName { get => dialog.FileName; set => dialog.FileName = value; }
        public string[] FileNames => dialog.FileNames;
        public string Title { get => dialog.Title; set => dialog.Title = value; }

        public DialogResult ShowDialog()
        {
            return owner == null ? dialog.ShowDialog() : dialog.ShowDialog(owner);
        }
    }

    public class SolidSaveFileDialog
    {
        private readonly IWin32Window owner;
        private readonly SaveFileDialog dialog = new SaveFileDialog();

        public SolidSaveFileDialog(IWin32Window owner)
        {
            this.owner = owner;
        }

        public string Filter { get => dialog.Filter; set => dialog.Filter = value; }
        public int FilterIndex { get => dialog.FilterIndex; set => dialog.FilterIndex = value; }
        public string InitialDirectory { get => dialog.InitialDirectory; set => dialog.InitialDirectory = value; }
        public string FileName { get => dialog.FileName; set => dialog.FileName = value; }
        public string[] FileNames => dialog.FileNames;
        public bool AddExtension { get => dialog.AddExtension; set => dialog.AddExtension = value; }
        public bool OverwritePrompt { get => dialog.OverwritePrompt; set => dialog.OverwritePrompt = value; }
        public string DefaultExt { get => dialog.DefaultExt; set => dialog.DefaultExt = value; }
        public string Title { get => dialog.Title; set => dialog.Title = value; }

        public DialogResult ShowDialog()
        {
            return owner == null ? dialog.ShowDialog() : dialog.ShowDialog(owner);
        }
    }

    /// <summary>
    /// A modal progress window with a Cancel button. It closes when Finished() is called (from any
    /// thread, also before it is shown) or, when watching a JobProcessor, once every submitted job
    /// has completed. Cancel cancels the processor's jobs.
    /// </summary>
    public class ProgressForm : Form
    {
        private readonly ProgressBar bar = new ProgressBar { Dock = DockStyle.Top, Height = 22, Maximum = 100 };
        private readonly Label label = new Label { Dock = DockStyle.Top, Height = 24, TextAlign = ContentAlignment.MiddleLeft };
        private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
        private JobProcessor processor;
        private volatile bool finished;
        private volatile int maximum = 100, position;

        public ProgressForm()
        {
            Text = "Progress";
            Name = "ProgressForm";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            ClientSize = new Size(360, 100);
            Padding = new Padding(10);
            var cancel = new Button { Text = "Cancel", Name = "ButtonCancel", Dock = DockStyle.Bottom };
            cancel.Click += (s, e) =>
            {
                Cancelled = true;
                finished = true;
                processor?.Cancel();
            };
            Controls.Add(cancel);
            Controls.Add(bar);
            Controls.Add(label);
            CancelButton = cancel;
            timer.Tick += (s, e) => Poll();
        }

        public Control DockControl { get; set; }
        public bool Cancelled { get; private set; }

        public void SetProgressByMultipleJobs(JobProcessor processor)
        {
            this.processor = processor;
        }

        public void Finished()
        {
            finished = true;
        }

        public void SetMaximum(int value)
        {
            maximum = Math.Max(1, value);
        }

        public void SetPosition(int value)
        {
            position = value;
        }

        public void SetProgress(int percent)
        {
            maximum = 100;
            position = percent;
        }

        public void DoProgress(ProgressEventArgs e)
        {
            maximum = Math.Max(1, e.Maximum);
            position = e.Position;
        }

        public void SetCylonMode()
        {
            bar.Style = ProgressBarStyle.Marquee;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (DockControl != null && DockControl.IsHandleCreated)
            {
                Rectangle r = DockControl.RectangleToScreen(DockControl.ClientRectangle);
                Location = new Point(r.Left + (r.Width - Width) / 2, r.Top + (r.Height - Height) / 2);
            }
            timer.Start();
            Poll();
        }

        private void Poll()
        {
            if (processor != null)
            {
                maximum = Math.Max(1, processor.SubmittedCount);
                position = processor.CompletedCount;
                finished |= processor.CompletedCount >= processor.SubmittedCount && !processor.Running;
            }
            if (bar.Style != ProgressBarStyle.Marquee)
            {
                bar.Maximum = maximum;
                bar.Value = Math.Max(0, Math.Min(position, maximum));
            }
            label.Text = processor != null ? processor.CompletedCount + " of " + processor.SubmittedCount + " done" : string.Empty;
            if (finished && Visible)
            {
                timer.Stop();
                DialogResult = Cancelled ? DialogResult.Cancel : DialogResult.OK;
                Close();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                timer.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>The viewer's own prompt for a document's open password.</summary>
    internal static class PasswordPrompt
    {
        internal static string Ask(IWin32Window owner, string fileName, string caption)
        {
            using (var form = new Form())
            {
                form.Text = string.IsNullOrEmpty(caption) ? "Password" : caption;
                form.Name = "PasswordForm";
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterParent;
                form.MinimizeBox = form.MaximizeBox = form.ShowInTaskbar = false;
                form.ClientSize = new Size(340, 110);
                var label = new Label { Text = "'" + fileName + "' is protected. Enter its password:", Bounds = new Rectangle(10, 10, 320, 30) };
                var box = new TextBox { Name = "Password", UseSystemPasswordChar = true, Bounds = new Rectangle(10, 44, 320, 22) };
                var ok = new Button { Text = "OK", Name = "ButtonOK", DialogResult = DialogResult.OK, Bounds = new Rectangle(170, 76, 75, 26) };
                var cancel = new Button { Text = "Cancel", Name = "ButtonCancel", DialogResult = DialogResult.Cancel, Bounds = new Rectangle(255, 76, 75, 26) };
                form.Controls.AddRange(new Control[] { label, box, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                return form.ShowDialog(owner) == DialogResult.OK ? box.Text : null;
            }
        }
    }
}
