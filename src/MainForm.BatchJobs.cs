/*
 * Runs batch PDF/A validation over the checked files in the viewer's file list, and holds a few
 * form helpers. A button click defers DoBatchValidate through BeginInvoke. That method queues one
 * verify-only validation job per checked item, carrying the ListViewItem as custom data, and then
 * blocks in a modal progress form while the jobs run. Each completion is posted back to the UI
 * thread and writes its result into the item's second column. Check changes enable or disable both
 * batch buttons, and the remaining helpers add shortcut text to tooltips and keep a nesting
 * counter around UI updates.
 */
using System;
using System.Collections.Generic;
using Syncfusion.Windows.Forms.Tools;
using System.Windows.Forms;
using System.IO;
using System.Security;
using SolidFramework;
using SolidFramework.Forms;
using SolidFramework.Plumbing;
using SolidFramework.Converters.Plumbing;
using SolidFramework.Converters;
using SolidFramework.Imaging;
using System.Linq;
using SolidFramework.Services;



namespace BelsaTra.Program
{
	public partial class MainForm : RibbonForm
	{
		private void startupControl_LoggingChanged(object sender, StartupControl.LoggingChangedEventArgs e)
		{
			// The logging toggle is forwarded only when the scanners object exists.
			if (scanners != null)
				scanners.EnableLogging(e.Enabled);
		}

		
		private void DoBatchValidate()
		{
			// Cancelling the save prompt abandons the whole batch before any job is queued.
			if (pdfViewer1.OfferSaveIfModified() == DialogResult.Cancel)
				return;

			using (JobProcessor jobProcessor = new JobProcessor())
			{
				jobProcessor.JobCompletedEvent +=
					new EventHandler<JobCompletedEventArgs>(jobProcessor_JobCompletedEvent);

				foreach (ListViewItem item in pdfViewer1.FileList.Items)
				{
					if (item.Checked)
					{
						ValidatePdfAJobEnvelope envelope =
							new ValidatePdfAJobEnvelope();

						envelope.SourcePath = 
							(item.Tag as FileListData).Path;

						envelope.CustomData = item;

						envelope.VerifyOnly = true;

						jobProcessor.SubmitJob(envelope);
					}

					// Clears the result column of every item, checked or not, so results from an
					// earlier run do not linger.
					item.SubItems[1].Text = string.Empty;
				}
				
				// All jobs are submitted before Running is set. ShowDialog blocks, so the using
				// block disposes the processor only after the progress form closes.
				jobProcessor.Running = true;

				batchProgress = new ProgressForm();
				batchProgress.DockControl = dockControl;
				batchProgress.SetProgressByMultipleJobs(jobProcessor);
				batchProgress.ShowDialog(this);
			}
		}

		private void batchValidateButton_Click(object sender, EventArgs e)
		{
			BeginInvoke(new MethodNoArguments(DoBatchValidate));
		}

		private void FileList_ItemChecked(object sender, ItemCheckedEventArgs e)
		{
			bool enabled = e.Item.Checked;

			// Nothing changes when the item's new state already matches the buttons. When an item
			// is unchecked while the buttons are enabled, they stay enabled as long as any other
			// item is still checked.
			if (enabled == batchConvertButton.Enabled)
				return;

			if (!enabled)
				enabled = (pdfViewer1.FileList.CheckedItems.Count > 0);

			if (enabled != batchConvertButton.Enabled)
			{
				batchConvertButton.Enabled = enabled;
				batchValidateButton.Enabled = enabled;
			}
		}
		
		private void jobProcessor_JobCompletedEvent(object sender, JobCompletedEventArgs e)
		{
			// Completions without custom data, such as jobs queued elsewhere, are ignored before
			// any thread switch.
			if ((e.JobEnvelope == null) || (e.JobEnvelope.CustomData == null))
				return;

			if (InvokeRequired)
			{
				// Re-posts this same handler with the same arguments onto the UI thread, because
				// the list items may only be touched there.
				BeginInvoke(new MethodJobCompletedEvent(jobProcessor_JobCompletedEvent),
					new object[] { sender, e });

				return;
			}

			JobEnvelope envelope = e.JobEnvelope;
			ValidatePdfAJobEnvelope validationEnvelope = e.JobEnvelope as ValidatePdfAJobEnvelope;
			ListViewItem item = envelope.CustomData as ListViewItem;

			if (item != null)
			{
				if (envelope.Status == JobStatus.Success)
				{
					if (validationEnvelope != null)
					{
						switch (validationEnvelope.PdfType)
						{
							case ValidationMode.Other:
								
								item.SubItems[1].Text = global.NotPDFAMessage;
								break;

							default:
								
								item.SubItems[1].Text =
									Utilities.ValidationModeToString(validationEnvelope.PdfType);

								break;
						}

						// Runs after the type switch and can overwrite its text, so these statuses
						// always show the not-PDF/A message, whatever the PdfType gave; a compliant
						// file keeps its detected type.
						switch (validationEnvelope.PdfAStatus)
						{
							case PdfAConversionStatus.NotPdfA:
							case PdfAConversionStatus.ValidationFailed:
								
								item.SubItems[1].Text = global.NotPDFAMessage;
								break;

							default:
								break;
						}
					}
					else
					{
						item.SubItems[1].Text = global.Success;
					}
				}
				else
				{
					// A failed or otherwise unsuccessful job shows the name of its JobStatus
					// value.
					item.SubItems[1].Text = envelope.Status.ToString();
				}
			}
		}

		private void pdfViewer1_MRUListUpdate(object sender, MRUListUpdateArgs e)
		{
			OfferToMRU(e.Path, e.Remove);
		}

		private void SetShortcutAndToolTip(ToolStripItem item, Keys keys)
		{
			SetShortcut(item, keys);

			// A null item throws, but only after SetShortcut has already been called with it.
			if (item == null)
				throw new InvalidOperationException();

			AdjustToolTip(item, keys);
		}

		private void AdjustToolTip(ToolStripItem item, Keys keys)
		{
			string toolTipText = item.ToolTipText;

			if (toolTipText == null)
				toolTipText = item.Text;

			// Text that already ends in a parenthesised part counts as carrying a shortcut, so
			// repeated calls do not append it twice.
			if (toolTipText.Contains("(") && toolTipText.EndsWith(")"))
				return;
			
			string keyMap = string.Empty;

			// Only one modifier is shown, with Control taking precedence over Alt; Shift is never
			// shown.
			if ((keys & Keys.Control) == Keys.Control)
			{
				keyMap += global.ControlKeyName + "+";
			}
			else if ((keys & Keys.Alt) == Keys.Alt)
			{
				keyMap += global.AltKeyName + "+";
			}

			Keys keyCode = keys & Keys.KeyCode;

			switch (keyCode)
			{
				case Keys.D0:
				case Keys.D1:
				case Keys.D2:

					// Drops the leading "D" of the enum name, so Control+D1 becomes ControlKeyName
					// followed by "+1".
					keyMap += keyCode.ToString().Substring(1);
					break;

				case Keys.Add:

					keyMap += global.PlusKeyName;
					break;

				case Keys.Subtract:

					keyMap += global.MinusKeyName;
					break;

				case Keys.PageUp:

					keyMap += global.PageUpKeyName;
					break;

				case Keys.PageDown:

					keyMap += global.PageDownKeyName;
					break;

				default:

					keyMap += keyCode.ToString();
					break;
			}

			item.ToolTipText = toolTipText + " (" + keyMap + ")";
		}

		private void PushUIUpdate()
		{
			// Locks on the form instance and counts nested update sections.
			lock (this)
				inUpdateUI++;
		}

		private void PopUIUpdate(bool update = false)
		{
			lock (this)
			{
				// The counter never drops below zero. UpdateUI runs whenever update is true, even
				// if outer sections are still open.
				if (inUpdateUI > 0)
					inUpdateUI--;
			}

			if (update)
				UpdateUI();
		}
	}
}
