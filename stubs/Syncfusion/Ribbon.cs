// Stand-in for the Syncfusion Windows Forms ribbon controls (paid, not available): a plain
// implementation on System.Windows.Forms with only the members this program calls. The ribbon is a
// tab strip (menu button, one button per tab, help button) above the selected tab's panel, whose
// groups stand left to right, each with its caption and launcher along the bottom.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools
{
    public enum TextAlignment
    {
        Left,
        Center,
        Right
    }

    public delegate void DropDownEventHandler(object sender, CancelEventArgs e);

    public class RibbonForm : Form
    {
        public Image HelpButtonImage { get; set; }

        internal void ClickHelp()
        {
            OnHelpButtonClicked(new CancelEventArgs());
        }
    }

    public class RibbonControlAdv : Control, ISupportInitialize
    {
        readonly ToolStrip tabs = new ToolStrip();
        readonly ToolStripButton menuButton = new ToolStripButton();
        readonly ToolStripButton helpButton = new ToolStripButton("?");
        ToolStripTabItem selected;
        string menuText;
        Image menuImage;

        public delegate void OnRightClick(object sender, CancelEventArgs e);

        // Raised on a right click on the tab strip; there is no context menu behind it.
        public event OnRightClick BeforeContextMenuOpen;
        // Never raised: there is no quick-access customize drop-down.
        public event DropDownEventHandler BeforeCustomizeDropDownPopup;

        public RibbonControlAdv()
        {
            Dock = DockStyle.Top;
            Header = new RibbonHeader(this);
            tabs.GripStyle = ToolStripGripStyle.Hidden;
            tabs.ForeColor = SystemColors.ControlText;
            tabs.CanOverflow = false;
            menuButton.Font = new Font(tabs.Font, FontStyle.Bold);
            menuButton.Click += (s, e) => OfficeMenu.Show(tabs, new Point(menuButton.Bounds.Left, menuButton.Bounds.Bottom));
            helpButton.Alignment = ToolStripItemAlignment.Right;
            helpButton.Click += (s, e) => (FindForm() as RibbonForm)?.ClickHelp();
            tabs.Items.AddRange(new ToolStripItem[] { menuButton, helpButton });
            tabs.MouseUp += (s, e) =>
            {
                if (e.Button == MouseButtons.Right)
                    BeforeContextMenuOpen?.Invoke(this, new CancelEventArgs());
            };
            Controls.Add(tabs);
            UpdateMenuButton();
        }

        public RibbonHeader Header { get; }
        public OfficeMenu OfficeMenu { get; } = new OfficeMenu();
        public RibbonSystemText SystemText { get; } = new RibbonSystemText();
        /// <summary>
        /// AutoScaleDimensions and AutoScaleMode are only stored here and scale nothing; the
        /// control's size comes from OnLayout alone.
        /// </summary>
        public SizeF AutoScaleDimensions { get; set; }
        public AutoScaleMode AutoScaleMode { get; set; }
        public bool CanReduceCaptionLength { get; set; }
        /// <summary>
        /// CaptionFont, TitleAlignment, TitleColor, AllowCollapse and ShowMinimizeButton are only
        /// stored and never read here, so no title is drawn and no minimize button shows, unlike
        /// Syncfusion's ribbon, where they style its caption and show its minimize button.
        /// </summary>
        public Font CaptionFont { get; set; }
        public string MaximizeToolTip { get; set; }
        public string MinimizeToolTip { get; set; }
        public bool AllowCollapse { get; set; }
        public bool ShowMinimizeButton { get; set; }
        public TextAlignment TitleAlignment { get; set; }
        public Color TitleColor { get; set; }

        public string MenuButtonText
        {
            get { return menuText; }
            set { menuText = value; UpdateMenuButton(); }
        }

        public Image MenuButtonImage
        {
            get { return menuImage; }
            set { menuImage = value; UpdateMenuButton(); }
        }

        public ToolStripTabItem SelectedTab
        {
            get { return selected; }
            set
            {
                if (selected == value)
                    return;
                if (selected != null)
                {
                    selected.Checked = false;
                    Controls.Remove(selected.Panel);
                }
                selected = value;
                if (value != null)
                {
                    value.Checked = true;
                    Controls.Add(value.Panel);
                }
                PerformLayout();
            }
        }

        internal void AddTab(ToolStripTabItem tab)
        {
            tab.Click += (s, e) => SelectedTab = tab;
            tabs.Items.Add(tab);
        }

        // No quick-access toolbar or customize dialog exists, so these settings change nothing.
        public void SetUseInCustomQuickAccessDialog(Component item, bool value)
        {
        }

        public void SetUseInQuickAccessMenu(Component item, bool value)
        {
        }

        public void SetDescription(Component item, string text)
        {
        }

        public void SaveState()
        {
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (ToolStripTabItem tab in tabs.Items.OfType<ToolStripTabItem>().ToList())
                    tab.Panel.Dispose();
                OfficeMenu.Dispose();
            }
            base.Dispose(disposing);
        }

        void UpdateMenuButton()
        {
            // With neither text nor image the button would vanish, so it falls back to "File".
            menuButton.Image = menuImage;
            menuButton.Text = string.IsNullOrEmpty(menuText) && menuImage == null ? "File" : menuText;
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            var form = FindForm() as RibbonForm;
            helpButton.Visible = form != null && form.HelpButton;
            if (form?.HelpButtonImage != null)
            {
                helpButton.Image = form.HelpButtonImage;
                helpButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            }
            base.OnVisibleChanged(e);
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            int top = Stack.Measure(tabs, false).Height;
            tabs.SetBounds(0, 0, Width, top);
            int height = top;
            if (selected != null)
            {
                height += selected.Panel.Needed();
                selected.Panel.SetBounds(0, top, Width, height - top);
            }
            if (Height != height)
                Height = height;
        }
    }

    public class RibbonHeader
    {
        readonly RibbonControlAdv ribbon;

        internal RibbonHeader(RibbonControlAdv ribbon)
        {
            this.ribbon = ribbon;
        }

        public void AddMainItem(ToolStripTabItem tab)
        {
            ribbon.AddTab(tab);
        }
    }

    public class RibbonSystemText
    {
        public string QuickAccessDialogDropDownName { get; set; }
    }

    public class ToolStripTabItem : ToolStripButton
    {
        public RibbonPanel Panel { get; } = new RibbonPanel();
        /// <summary>
        /// Only stored: tabs always stand in the order AddMainItem added them, whatever Position
        /// holds, unlike Syncfusion, where it sets the tab's place.
        /// </summary>
        public int Position { get; set; }
    }

    // A tab's page: its groups side by side, as tall as the tallest, in the order of their
    // Location when first laid out (the order they were added when no Location is set).
    public class RibbonPanel : System.Windows.Forms.Panel
    {
        List<Control> order = new List<Control>();

        public int ScrollPosition { get; set; }

        internal int Needed()
        {
            int height = 90;
            foreach (Control c in Controls)
                height = Math.Max(height, c.GetPreferredSize(Size.Empty).Height);
            return height;
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            if (order.Count != Controls.Count)
                order = Controls.Cast<Control>().OrderBy(c => c.Left).ToList();
            int x = -ScrollPosition;
            foreach (Control c in order)
            {
                if (c is ToolStripEx group && !group.Shown)
                    continue;
                int width = c.GetPreferredSize(Size.Empty).Width;
                c.SetBounds(x, 0, width, ClientSize.Height);
                x += width;
            }
            if (Parent != null && Needed() != Height)
                Parent.PerformLayout();
        }
    }

    // The file menu: the main commands on the left, the AuxItems (recent files) on the right.
    public class OfficeMenu : ToolStripDropDown
    {
        readonly ToolStrip aux = Stack.Vertical(new Padding(2));
        readonly System.Windows.Forms.Panel body = new System.Windows.Forms.Panel();
        readonly ToolStripControlHost host;

        public OfficeMenu()
        {
            MainPanel = Stack.Vertical(new Padding(2));
            // Any click on an item closes the menu, PerformClick included.
            MainPanel.ItemAdded += (s, e) => e.Item.Click += (o, a) => Close(ToolStripDropDownCloseReason.ItemClicked);
            aux.ItemAdded += (s, e) => e.Item.Click += (o, a) => Close(ToolStripDropDownCloseReason.ItemClicked);
            body.Controls.Add(MainPanel);
            body.Controls.Add(aux);
            host = new ToolStripControlHost(body) { AutoSize = false, Margin = Padding.Empty, Padding = Padding.Empty, ControlAlign = ContentAlignment.TopLeft };
            Items.Add(host);
        }

        public ToolStrip MainPanel { get; }
        /// <summary>
        /// Never added to the menu body, so controls put in it are never shown, unlike Syncfusion's
        /// OfficeMenu, which shows its system panel along the bottom of the menu.
        /// </summary>
        public Control SystemPanel { get; } = new System.Windows.Forms.Panel();
        public ToolStripItemCollection MainItems => MainPanel.Items;
        public ToolStripItemCollection AuxItems => aux.Items;

        protected override void OnOpening(CancelEventArgs e)
        {
            base.OnOpening(e);
            Size main = Stack.Measure(MainPanel, true);
            Size more = aux.Items.Count > 0 ? Stack.Measure(aux, true) : Size.Empty;
            main.Width = Math.Max(main.Width, MainPanel.MinimumSize.Width);
            int height = Math.Max(main.Height, more.Height);
            MainPanel.SetBounds(0, 0, main.Width, height);
            aux.SetBounds(main.Width, 0, more.Width, height);
            aux.Visible = more.Width > 0;
            host.Size = body.Size = new Size(main.Width + more.Width, height);
            PerformLayout();
        }
    }

    // A ribbon group: its Text is the caption along the bottom, next to the launcher button.
    public class ToolStripEx : ToolStrip
    {
        const int CaptionHeight = 18;
        bool showCaption = true;
        bool showLauncher = true;

        public event EventHandler LauncherClick;

        public ToolStripEx()
        {
            AutoSize = false;
            Dock = DockStyle.None;
            GripStyle = ToolStripGripStyle.Hidden;
            CanOverflow = false;
            Padding = new Padding(3, 2, 3, CaptionHeight);
            Renderer = new GroupRenderer();
        }

        internal bool Shown { get; private set; } = true;
        /// <summary>
        /// Only stored and never drawn: a group here is never collapsed to this image when space
        /// runs short, unlike Syncfusion's ToolStripEx.
        /// </summary>
        public Image Image { get; set; }

        public bool ShowCaption
        {
            get { return showCaption; }
            set { showCaption = value; Invalidate(); }
        }

        public bool ShowLauncher
        {
            get { return showLauncher; }
            set { showLauncher = value; Invalidate(); }
        }

        Rectangle Launcher => new Rectangle(Width - 16, Height - 15, 11, 11);

        public override Size GetPreferredSize(Size proposedSize)
        {
            Size size = Stack.Measure(this, false);
            if (showCaption)
                size.Width = Math.Max(size.Width, TextRenderer.MeasureText(Text, Font).Width + 30);
            return size;
        }

        protected override void SetVisibleCore(bool value)
        {
            Shown = value;
            base.SetVisibleCore(value);
            Parent?.PerformLayout();
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Parent?.PerformLayout();
            Invalidate();
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            foreach (ToolStripItem item in Items)
                if (item is ToolStripPanelItem panel)
                    panel.Control.Bounds = panel.Bounds;
            if (Parent != null && Width != GetPreferredSize(Size.Empty).Width)
                Parent.PerformLayout();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.DrawLine(SystemPens.ControlDark, Width - 1, 3, Width - 1, Height - 3);
            if (showCaption)
            {
                var caption = new Rectangle(0, Height - CaptionHeight, Width - (showLauncher ? 16 : 0), CaptionHeight);
                TextRenderer.DrawText(g, Text, Font, caption, Enabled ? ForeColor : SystemColors.GrayText,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis);
            }
            if (showLauncher)
            {
                Rectangle r = Launcher;
                g.DrawRectangle(SystemPens.ControlDark, r);
                g.DrawLine(SystemPens.ControlText, r.Left + 3, r.Top + 3, r.Right - 3, r.Bottom - 3);
                g.DrawLine(SystemPens.ControlText, r.Right - 3, r.Bottom - 6, r.Right - 3, r.Bottom - 3);
                g.DrawLine(SystemPens.ControlText, r.Right - 6, r.Bottom - 3, r.Right - 3, r.Bottom - 3);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (showLauncher && Enabled && e.Button == MouseButtons.Left && Launcher.Contains(e.Location))
                LauncherClick?.Invoke(this, EventArgs.Empty);
        }
    }

    // Flat background, no border, so groups and their panels read as one surface.
    class GroupRenderer : ToolStripProfessionalRenderer
    {
        protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
        {
            using (var brush = new SolidBrush(e.ToolStrip.BackColor))
                e.Graphics.FillRectangle(brush, e.AffectedBounds);
        }

        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        {
        }
    }

    // A column of small items inside a group: a hosted vertical ToolStrip that shows Items.
    public class ToolStripPanelItem : ToolStripControlHost
    {
        public ToolStripPanelItem()
            : base(Stack.Vertical(Padding.Empty))
        {
            Strip.Renderer = new GroupRenderer();
            ControlAlign = ContentAlignment.TopLeft;
            // The group is laid out again when the items shown change the column's size.
            Size last = Size.Empty;
            Strip.Layout += (s, e) =>
            {
                Size size = GetPreferredSize(Size.Empty);
                if (size != last && Owner != null)
                {
                    last = size;
                    Owner.PerformLayout();
                }
            };
        }

        ToolStrip Strip => (ToolStrip)Control;
        public ToolStripItemCollection Items => Strip.Items;
        public bool Transparent { get; set; }

        public bool ShowItemToolTips
        {
            get { return Strip.ShowItemToolTips; }
            set { Strip.ShowItemToolTips = value; }
        }

        public override Size GetPreferredSize(Size constrainingSize)
        {
            return Stack.Measure(Strip, true);
        }

        protected override void OnBoundsChanged()
        {
            base.OnBoundsChanged();
            if (Parent != null)
                Control.Bounds = Bounds;
        }
    }

    // Check box and radio button items: a ToolStripButton drawn as a glyph and its text.
    public class ToolStripCheckBox : ToolStripButton
    {
        public ToolStripCheckBox()
        {
            CheckOnClick = true;
        }

        public override Size GetPreferredSize(Size constrainingSize)
        {
            return Glyph.Measure(this);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Glyph.Paint(this, e.Graphics, false);
        }
    }

    // Checking one radio button unchecks the others in the same strip; a click never unchecks.
    public class ToolStripRadioButton : ToolStripButton
    {
        public override Size GetPreferredSize(Size constrainingSize)
        {
            return Glyph.Measure(this);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Glyph.Paint(this, e.Graphics, true);
        }

        protected override void OnClick(EventArgs e)
        {
            Checked = true;
            base.OnClick(e);
        }

        protected override void OnCheckedChanged(EventArgs e)
        {
            base.OnCheckedChanged(e);
            if (Checked && Owner != null)
                foreach (ToolStripItem item in Owner.Items)
                    if (item != this && item is ToolStripRadioButton radio)
                        radio.Checked = false;
        }
    }

    // Item stacks measured and laid out the same way on .NET and Mono: Mono's ToolStrip
    // preferred height grows with the current height, and it skips laying out a vertical
    // strip while that is hidden, so the strips are laid out again once shown.
    static class Stack
    {
        internal static ToolStrip Vertical(Padding padding)
        {
            var strip = new ToolStrip
            {
                AutoSize = false,
                Dock = DockStyle.None,
                GripStyle = ToolStripGripStyle.Hidden,
                LayoutStyle = ToolStripLayoutStyle.VerticalStackWithOverflow,
                CanOverflow = false,
                Padding = padding
            };
            strip.VisibleChanged += (s, e) =>
            {
                if (strip.Visible)
                    strip.PerformLayout();
            };
            return strip;
        }

        internal static Size Measure(ToolStrip strip, bool vertical)
        {
            int width = 0, height = 0;
            foreach (ToolStripItem item in strip.Items)
            {
                if (!item.Available)
                    continue;
                Size s = item.GetPreferredSize(Size.Empty) + item.Margin.Size;
                width = vertical ? Math.Max(width, s.Width) : width + s.Width;
                height = vertical ? height + s.Height : Math.Max(height, s.Height);
            }
            return new Size(width + 2, height + 2) + strip.Padding.Size;
        }
    }

    static class Glyph
    {
        const int Box = 13;

        internal static Size Measure(ToolStripItem item)
        {
            Size text = TextRenderer.MeasureText(item.Text ?? "", item.Font);
            return new Size(Box + 8 + text.Width + item.Padding.Horizontal, Math.Max(Box, text.Height) + 6 + item.Padding.Vertical);
        }

        internal static void Paint(ToolStripButton item, Graphics g, bool radio)
        {
            if (item.Selected && item.Enabled)
                g.FillRectangle(SystemBrushes.ControlLight, 0, 0, item.Width, item.Height);
            var box = new Rectangle(item.Padding.Left + 2, (item.Height - Box) / 2, Box, Box);
            ButtonState state = item.CheckState != CheckState.Unchecked ? ButtonState.Checked : ButtonState.Normal;
            if (!item.Enabled)
                state |= ButtonState.Inactive;
            if (radio)
                ControlPaint.DrawRadioButton(g, box, state);
            else
                ControlPaint.DrawCheckBox(g, box, state);
            var text = new Rectangle(box.Right + 4, 0, Math.Max(0, item.Width - box.Right - 4), item.Height);
            TextRenderer.DrawText(g, item.Text, item.Font, text, item.Enabled ? item.ForeColor : SystemColors.GrayText,
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
        }
    }
}
