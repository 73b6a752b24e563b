/*
 * Builds the program's small windows on one base class that stacks controls in a top-down flow
 * panel and adds the button row last. Derived constructors call Add, AddLabel and AddLink to place
 * their controls. The OK or Close button sets DialogResult.OK, and OnFormClosing then asks the
 * derived Accept override before letting the window close; this is how the unlock, page-range and
 * options dialogs refuse input and stay open. Every dialog registers with the macro engine, and
 * the controls carry Name values that macro files use to click them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using SolidFramework;
using SolidFramework.Model.Pdf.Pages;

namespace BelsaTra.App
{
    /// <summary>
    /// A fixed dialog that sizes itself: controls stack top-down, the OK (and Cancel) buttons
    /// come last. OK closes only when Accept() agrees. The macro engine can address it while open.
    /// </summary>
    public class DialogBase : Form
    {
        /// <summary>
        /// Both the body and the window grow and shrink with their content, so the dialog's size
        /// follows whatever the derived constructor adds.
        /// </summary>
        private readonly FlowLayoutPanel body = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, Padding = new Padding(8) };
        /// <summary>
        /// Anchored right, so the buttons sit at the right edge of the body.
        /// </summary>
        private readonly FlowLayoutPanel buttons = new FlowLayoutPanel { AutoSize = true, Anchor = AnchorStyles.Right };

        protected DialogBase(string title, bool cancel)
        {
            Text = title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Controls.Add(body);
            // The OK and Close captions both return DialogResult.OK, so OnFormClosing runs Accept
            // for either. ButtonOK is the name macros click.
            AcceptButton = AddButton(cancel ? "OK" : "Close", "ButtonOK", DialogResult.OK);
            if (cancel)
            {
                // Cancel returns DialogResult.Cancel and so closes without calling Accept.
                CancelButton = AddButton("Cancel", "ButtonCancel", DialogResult.Cancel);
            }
            // Hooks Shown and FormClosed, so the macro engine treats this dialog as the current
            // form while it is open.
            MacroForm.Attach(this);
        }

        protected Button AddButton(string text, string name, DialogResult result)
        {
            Button button = new Button { Text = text, Name = name, DialogResult = result, AutoSize = true };
            buttons.Controls.Add(button);
            return button;
        }

        protected T Add<T>(T control) where T : Control
        {
            // These control types keep the size they were created with; everything else sizes to
            // its text.
            if (!(control is TextBox || control is ComboBox || control is TabControl || control is PictureBox))
            {
                control.AutoSize = true;
            }
            body.Controls.Add(control);
            return control;
        }

        protected Label AddLabel(string text)
        {
            // A maximum width of 460 with height 0 wraps long text at 460 pixels and leaves the
            // height unlimited.
            return Add(new Label { Text = text, MaximumSize = new Size(460, 0) });
        }

        protected void AddLink(string caption, string address)
        {
            // Only the address part is the link. With the caption "Web site: " (10 characters),
            // the link starts at offset 10 and runs for the length of the address.
            LinkLabel link = Add(new LinkLabel { Text = caption + address, LinkArea = new LinkArea(caption.Length, address.Length) });
            link.LinkClicked += (s, e) => Open(address);
        }

        protected static void Open(string address)
        {
            try
            {
                Process.Start(address.Contains(":") || address.Contains("@") ? address : "http://" + address);
            }
            catch (Exception)
            {
            }
        }

        protected virtual bool Accept()
        {
            // The default accepts everything; overrides return false to keep the dialog open.
            return true;
        }

        protected override void OnLoad(EventArgs e)
        {
            // Added in OnLoad, after every derived constructor has added its controls, so the
            // button row is the last item in the flow.
            body.Controls.Add(buttons);
            base.OnLoad(e);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Only an OK close asks Accept; Cancel and the close box skip it.
            if (DialogResult == DialogResult.OK && !Accept())
            {
                e.Cancel = true;
                // Clears the OK result along with cancelling the close, so the dialog stays open
                // with no result set.
                DialogResult = DialogResult.None;
            }
            base.OnFormClosing(e);
        }
    }

    /// <summary>The support window: what to quote when asking for help.</summary>
    public class Support : DialogBase
    {
        public const string SupportAddress = "support@pdfconverter.example";

        public Support(ref Application app, bool standalone, Capabilities capabilities)
            : base(app.ProductName + " Support", false)
        {
            AddLabel(app.ProductName + " " + app.CompleteVersion + " (" + capabilities.SolidApplication + ")");
            AddLabel("User folder: " + app.UserPath);
            // VerifyUser is asked each time the window is built, so this line shows the state of
            // the licence file at that moment.
            AddLabel(app.VerifyUser() ? "Licensed" : "Trial version");
            AddLink("Support: ", SupportAddress);
            ((Button)AcceptButton).Click += (s, e) => Close();
            // The window appears in the taskbar only when it runs on its own.
            ShowInTaskbar = standalone;
        }

        /// <summary>
        /// Shows the window; the caller runs it (Application.Run), so closing it ends the program
        /// once.
        /// </summary>
        public void ShowSupport()
        {
            Show();
        }
    }

    /// <summary>The About box: version, addresses, licence state and the logging switch.</summary>
    public class About : DialogBase
    {
        public About(Application app, Capabilities capabilities, string site, string productUrl, string docsUrl)
            : base("About " + app.ProductName, false)
        {
            AddLabel(app.ProductName + " version " + app.CompleteVersion);
            AddLabel(app.VerifyUser() ? "Licensed" : "Trial version: output carries a trial mark until the product is unlocked.");
            AddLink("Web site: ", site);
            AddLink("Product: ", productUrl);
            AddLink("Documentation: ", docsUrl);
            // The text shows the user folder, where LogPath puts the log; the box starts from the
            // stored EnableLogging value.
            CheckBox logging = Add(new CheckBox { Text = "Write a log file (" + app.UserPath + ")", Name = "CheckBoxLogging", Checked = app.AppData.EnableLogging });
            logging.CheckedChanged += (s, e) =>
            {
                // Stored and saved at once through IsModified, without waiting for Close. This
                // handler only records the switch; enabling or disabling the log itself is done by
                // UpdateLogging.
                app.AppData.EnableLogging = logging.Checked;
                app.AppData.IsModified = true;
            };
        }
    }

    /// <summary>The unlock dialog. No key is valid in this build: each one is refused.</summary>
    public class UserInput : DialogBase
    {
        private readonly TextBox name = new TextBox { Width = 300, Name = "TextBoxName" };
        private readonly TextBox key = new TextBox { Width = 300, Name = "TextBoxKey" };
        private readonly Application app;

        public UserInput(Application app)
            : base("Unlock " + app.ProductName, true)
        {
            // Kept for the product name used in the refusal message.
            this.app = app;
            AddLabel(app.VerifyUser() ? "This copy is licensed." : "This copy runs in trial mode. Enter your name and licence key:");
            AddLabel("Name:");
            Add(name);
            AddLabel("Licence key:");
            Add(key);
        }

        protected override bool Accept()
        {
            // The trimmed name and key are joined by a newline into the single string that
            // IsValidLicense checks.
            if (Security.IsValidLicense(name.Text.Trim() + "\n" + key.Text.Trim()))
            {
                return true;
            }
            // After the warning the dialog stays open; only Cancel leaves without an accepted key.
            MessageBox.Show(this, "The licence key is not valid. " + app.ProductName + " stays in trial mode.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return false;
        }
    }

    /// <summary>Which pages to convert: all, a range such as "1-2,4", or the selected area.</summary>
    public class PageRangeForm : DialogBase
    {
        private readonly RadioButton all;
        private readonly RadioButton range;
        private readonly RadioButton area;
        private readonly TextBox rangeBox = new TextBox { Width = 200, Name = "TextBoxRange" };

        public PageRangeForm()
            : base("Page Range", true)
        {
            // All pages is the starting choice.
            all = Add(new RadioButton { Text = "All pages", Name = "RadioAll", Checked = true });
            range = Add(new RadioButton { Text = "Pages (for example 1-2,4):", Name = "RadioRange" });
            Add(rangeBox);
            // Disabled until OnLoad finds page selections in Model.
            area = Add(new RadioButton { Text = "Selected area", Name = "RadioArea", Enabled = false });
            // Typing in the box selects the range option, so the typed text is not ignored on OK.
            rangeBox.TextChanged += (s, e) => range.Checked = true;
        }

        /// <summary>
        /// Set by the caller before the dialog is shown; OnLoad and Accept both read it.
        /// </summary>
        public PagesModel Model { get; set; }

        /// <summary>
        /// Null unless the range option was chosen and accepted.
        /// </summary>
        public PageRange PageRange { get; private set; }

        public bool UseSelectedArea
        {
            get { return area.Checked; }
        }

        protected override void OnLoad(EventArgs e)
        {
            // Checked in OnLoad because Model is assigned after construction. With no Model or no
            // selections, the option stays disabled.
            area.Enabled = Model != null && Model.PageSelections != null && Model.PageSelections.Count > 0;
            base.OnLoad(e);
        }

        protected override bool Accept()
        {
            // Cleared first, so a dialog accepted with All pages or Selected area reports no
            // range, even after an earlier accepted range.
            PageRange = null;
            if (!range.Checked)
            {
                return true;
            }
            // Without a Model there is no page count to check against, so int.MaxValue lets every
            // parsed range through.
            int count = Model != null ? Model.PagesCount : int.MaxValue;
            PageRange parsed;
            // Accepted only when the text parses and every page it lists is below count.
            if (PageRange.TryParse(rangeBox.Text, out parsed) && parsed.ToArray().All(p => p < count))
            {
                PageRange = parsed;
                return true;
            }
            MessageBox.Show(this, "Enter pages between 1 and " + count + ", for example 1-2,4.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            // Focus returns to the text box so the user can correct the entry.
            rangeBox.Focus();
            return false;
        }
    }

    /// <summary>Picks the files to combine into one PDF.</summary>
    public class CombineDialog : DialogBase
    {
        private readonly ListBox list = new ListBox { Size = new Size(420, 160), Name = "ListFiles" };

        public CombineDialog()
            : base("Combine Files", true)
        {
            Add(list);
            Add(new Button { Text = "Add...", Name = "ButtonAdd" }).Click += (s, e) => AddFiles();
            // Removes the selected file from the list.
            Add(new Button { Text = "Remove", Name = "ButtonRemove" }).Click += (s, e) => list.Items.Remove(list.SelectedItem);
            // Exposed so the caller can attach its own handler.
            OptionsButton = Add(new Button { Text = "Options...", Name = "ButtonOptions" });
        }

        /// <summary>
        /// Read each time Add is clicked and applied to the file picker.
        /// </summary>
        public string Filter { get; set; }

        public Button OptionsButton { get; private set; }

        public IList<string> FileNames
        {
            // A new list in display order; a file added twice appears twice.
            get { return list.Items.Cast<string>().ToList(); }
        }

        private void AddFiles()
        {
            using (OpenFileDialog dialog = new OpenFileDialog { Filter = Filter, Multiselect = true })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    // Picked files are appended after those already listed.
                    list.Items.AddRange(dialog.FileNames);
                }
            }
        }
    }
}

namespace BelsaTra.App.Forms
{
    /// <summary>Asks for a document's password.</summary>
    public class PasswordForm : DialogBase
    {
        private readonly Label prompt;
        /// <summary>
        /// Masked with the system password character.
        /// </summary>
        private readonly TextBox password = new TextBox { Width = 300, UseSystemPasswordChar = true, Name = "TextBoxPassword" };

        public PasswordForm(string fileName)
            : base("Password", true)
        {
            AddLabel(fileName + " is protected by a password.");
            // Kept so that Prompt can replace its text later.
            prompt = AddLabel("Password:");
            Add(password);
        }

        public string Prompt
        {
            get { return prompt.Text; }
            set { prompt.Text = value; }
        }

        public string Password
        {
            get { return password.Text; }
            set { password.Text = value; }
        }
    }
}
