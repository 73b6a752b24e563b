/*
 * Replays recorded UI actions. MacroEngine reads a macro file into numbered steps and, driven by
 * one-shot Windows Forms timers on the UI thread, finds each named component on the topmost open
 * form and clicks it. MacroForm hooks a form's Shown and FormClosed events, so opened dialogs
 * stack on top of the main form set by SetCurrentForm, and each newly shown dialog triggers the
 * next step. The engine is a single static instance. A step that still cannot find or use its
 * target after waiting ends the run with a message.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace BelsaTra.App
{
    /// <summary>
    /// Plays macros: a .sdam file holds one step a line, the Name of a component to click on the
    /// current form (its controls, tool strip items and the extra components); blank lines and
    /// lines starting with # are skipped. Steps run one after another on the UI thread; while the
    /// current form is busy (disabled or not yet shown) the next step waits for it.
    /// </summary>
    public class MacroEngine
    {
        /// <summary>
        /// At 250 ms per wait, 240 waits give a busy form about a minute before the step is tried
        /// anyway.
        /// </summary>
        private const int WaitLimit = 240;

        /// <summary>
        /// Open dialogs in the order they were shown; the last one is the current form. Closing it
        /// falls back to the one before it, or to the main form.
        /// </summary>
        private readonly List<Form> dialogs = new List<Form>();
        private Form mainForm;
        /// <summary>
        /// Searched only when the main form is current, and only after its controls.
        /// </summary>
        private List<Component> extra = new List<Component>();
        /// <summary>
        /// Makes AutoExec run once, on the first SetCurrentForm call that finds it set.
        /// </summary>
        private bool autoExecDone;
        /// <summary>
        /// True while a timer is pending, so a second step cannot be scheduled alongside it.
        /// </summary>
        private bool scheduled;
        private string file;
        /// <summary>
        /// Each pair holds the 1-based line number in the file and the trimmed text; the list is
        /// null when no macro is running.
        /// </summary>
        private List<KeyValuePair<int, string>> steps;
        private int next;
        private int waits;

        public static bool IsActive { get; set; }

        public static string AutoExec { get; set; }

        public static MacroEngine Instance { get; } = new MacroEngine();

        private Form CurrentForm
        {
            get { return dialogs.Count > 0 ? dialogs[dialogs.Count - 1] : mainForm; }
        }

        public void SetCurrentForm(Form form, List<Component> components)
        {
            // Replaces the main form and the extras; a null list becomes empty so that Find always
            // gets a sequence.
            mainForm = form;
            extra = components ?? new List<Component>();
            if (!autoExecDone && !string.IsNullOrEmpty(AutoExec))
            {
                autoExecDone = true;
                LaunchMacro(AutoExec);
            }
        }

        public void LaunchMacro(string path)
        {
            file = path;
            try
            {
                // Numbers are taken before blank lines and # lines are dropped, so messages quote
                // real file lines. A file of "# start", an empty line and "ButtonOK" gives one
                // step, numbered 3.
                steps = File.ReadAllLines(path).Select((line, i) => new KeyValuePair<int, string>(i + 1, line.Trim()))
                    .Where(s => s.Value.Length > 0 && !s.Value.StartsWith("#")).ToList();
            }
            catch (Exception e)
            {
                // Any read error leaves no macro running and reports the reason.
                steps = null;
                MessageBox.Show(CurrentForm, "Macro " + path + ": " + e.Message, "Macro", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            next = 0;
            // The first step runs on a timer tick after the current event returns, not inside this
            // call.
            Schedule(1);
        }

        /// <summary>Ends the macro session.</summary>
        public void OfferExit()
        {
            // Clearing steps makes a pending tick end at once and stops Schedule from starting
            // another.
            steps = null;
            IsActive = false;
        }

        internal void Opened(Form form)
        {
            // A form already in the list is not added twice.
            if (!dialogs.Contains(form))
            {
                dialogs.Add(form);
            }
            // A newly shown dialog may be what the macro is waiting for, so a step is scheduled
            // right away.
            Schedule(1);
        }

        internal void Closed(Form form)
        {
            dialogs.Remove(form);
        }

        private void Schedule(int delay)
        {
            if (steps == null || scheduled)
            {
                return;
            }
            // A fresh timer each time: a timer does not tick again while its own Tick handler
            // (which may be inside a modal dialog) is running.
            scheduled = true;
            // A Windows Forms timer ticks on the UI thread, so Step can work with controls
            // directly.
            Timer timer = new Timer { Interval = delay };
            timer.Tick += (s, e) =>
            {
                timer.Stop();
                scheduled = false;
                Step();
            };
            timer.Start();
        }

        private void Step()
        {
            Form form = CurrentForm;
            // Running out of steps ends the macro by clearing steps.
            if (steps == null || next >= steps.Count)
            {
                steps = null;
                return;
            }
            KeyValuePair<int, string> step = steps[next];
            // The name is looked up in the current form's controls first, then in the extra
            // components, but only when that form is the main form.
            Component target = form == null ? null : Find(form.Controls, step.Value) ?? (form == mainForm ? Find(extra, step.Value) : null);
            // A form without a handle, a hidden or disabled form, or a target that was found but
            // is disabled all mean the UI is busy. The step retries every 250 ms until WaitLimit,
            // then falls through.
            if (form == null || !form.IsHandleCreated || !form.Visible || !form.Enabled || (target != null && !IsEnabled(target)))
            {
                if (++waits < WaitLimit)
                {
                    Schedule(250);
                    return;
                }
            }
            waits = 0;
            // On a ready form, a name that is not there fails at once, without waiting. After the
            // wait limit, a target that is still missing or disabled fails too.
            if (target == null || !IsEnabled(target))
            {
                steps = null;
                MessageBox.Show(form, "Macro " + Path.GetFileName(file) + ", line " + step.Key + ": \"" + step.Value + "\" " + (target == null ? "was not found." : "is not available."), "Macro", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // next advances before the click because a click that opens a modal dialog does not
            // return until the dialog closes. Meanwhile, the dialog's Opened call schedules the
            // following step, which must read the advanced index.
            next++;
            Click(target);
            Schedule(1);
        }

        private static bool IsEnabled(Component c)
        {
            // Components that are neither controls nor tool strip items count as enabled.
            return c is Control ? ((Control)c).Enabled : !(c is ToolStripItem) || ((ToolStripItem)c).Enabled;
        }

        private static void Click(Component c)
        {
            if (c is Button)
            {
                ((Button)c).PerformClick();
            }
            else if (c is ToolStripItem)
            {
                ((ToolStripItem)c).PerformClick();
            }
            else if (c is Control)
            {
                // Control has no public PerformClick, so the protected Control.OnClick is invoked
                // by reflection; this runs the control's own click behaviour and its Click
                // handlers. Components of other kinds are not clicked.
                typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, new object[] { EventArgs.Empty });
            }
        }

        /// <summary>Looks through controls and components, their children and tool strip items.</summary>
        private static Component Find(System.Collections.IEnumerable items, string name)
        {
            // Depth-first, and the first match wins, so a name used twice resolves to the earlier
            // one.
            foreach (Component c in items.OfType<Component>())
            {
                Control control = c as Control;
                ToolStripItem item = c as ToolStripItem;
                if ((control != null && control.Name == name) || (item != null && item.Name == name))
                {
                    return c;
                }
                Component found = null;
                if (control != null)
                {
                    // A ToolStrip's items are not in its Controls collection, so they are searched
                    // separately.
                    found = Find(control.Controls, name) ?? (control is ToolStrip ? Find(((ToolStrip)control).Items, name) : null);
                }
                else if (item != null)
                {
                    // Other tool strip items with a list, such as a ToolStripComboBox, are reached
                    // through any public non-indexed Items property; OfType<Component> then skips
                    // entries that are not components.
                    PropertyInfo children = item.GetType().GetProperties().FirstOrDefault(p => p.Name == "Items" && p.GetIndexParameters().Length == 0);
                    found = (item is ToolStripDropDownItem ? Find(((ToolStripDropDownItem)item).DropDownItems, name) : null)
                        ?? Find((children != null ? children.GetValue(item) as System.Collections.IEnumerable : null) ?? new object[0], name);
                }
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }

    /// <summary>Makes a form the macro engine's current form while it is open.</summary>
    public static class MacroForm
    {
        public static void Attach(Form form)
        {
            // A form already on screen will not raise Shown again, so it is registered now.
            if (form.Visible)
            {
                MacroEngine.Instance.Opened(form);
            }
            form.Shown += (s, e) => MacroEngine.Instance.Opened(form);
            form.FormClosed += (s, e) => MacroEngine.Instance.Closed(form);
        }
    }
}
