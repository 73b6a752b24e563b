/*
 * Refreshes the enabled, visible and checked state of the main form's ribbon and toolbar items
 * from the viewer, the thumbnails view, the capability flags, the selected converter type and the
 * stored options. UpdateUI does this in one pass: it returns at once while the form is closing or
 * while another UpdateUI call is still running, and it wraps all the work in SuspendLayout and
 * ResumeLayout. It first picks the control to dock, then sets the unlock buttons, the undo and
 * redo buttons, the file menu, the edit tools and the converter option panels. It then sets the
 * scanner controls, applies the thumbnails-only values and sets the window title.
 * IsSingleFormatConverter reports whether the licensed application is the Word or the Excel
 * converter.
 */
namespace BelsaTra.Program
{
	using System;
	using System.Text;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Security.Principal;
    using System.ComponentModel;

	using SolidFramework;

	using Syncfusion.Windows.Forms.Tools;
	using Syncfusion.Windows.Forms.Grid;
	using Syncfusion.Windows.Forms;

  	public partial class MainForm : RibbonForm
    {
		#region UpdateUI

		/// <summary>
		/// Reads the current state and writes control properties; it does not change the document
		/// or the stored options, so it can be called after any change.
		/// </summary>
		private void UpdateUI()
		{
			// The lock covers only the read of the closing flag; the rest of the update runs
			// without it.
			lock (this)
			{
				if (this.isClosing)
					return;
			}

			// A call made while an earlier one is still running returns at once, for example a
			// call from an event raised by a Checked or SelectedIndex set below. Without this the
			// nested call would redo the whole update halfway through the outer one.
			if (this.inUpdateUI > 0)
				return;

			// The counter goes up only after both early returns, and the finally block brings it
			// back down, so it returns to zero even if a step throws, such as the
			// InvalidOperationException in the Word branch.
			this.SuspendLayout();
			this.inUpdateUI++;

			try
			{
				// Cleared on every pass; it stays null when the viewer has no model and
				// thumbnails-only mode is off.
				this.dockControl = null;

				if (!ThumbnailsOnly)
				{
					this.pdfViewer1.Focus();
					if (this.pdfViewer1.Model != null)
						this.dockControl = this.pdfViewer1;
				}
				else
				{
	                this.thumbnailsView.Focus();
					this.dockControl = this.thumbnailsView;
				}

				// Read once and used for most Enabled values below; zero pages disables Save As,
				// Close All, Properties and every convert control.
				int pageCount = this.pdfViewer1.PageCount;

				#region MainPanel

	            // The && short-circuits, so VerifyUser is called only while the button is still
	            // enabled; once verified, the button is hidden and disabled and later passes skip
	            // the call.
	            if (this.startupControl.UnlockButton.Enabled && this.app.VerifyUser())
	            {
	                this.startupControl.UnlockButton.Visible = false;
	                this.startupControl.UnlockButton.Enabled = false;
	            }

	            if (this.MainPanelButtonUnlock.Enabled && this.app.VerifyUser())
	            {
	                this.MainPanelButtonUnlock.Visible = false;
	                this.MainPanelButtonUnlock.Enabled = false;
	            }
	            #endregion


				// The viewer's conformance panel is switched off when the capabilities do not
				// include PDF/A validation.
				this.pdfViewer1.DisableConformancePanel = !this.capabilities.ValidatePDFA;

				// Undo, redo, quick Save As and rotation are set here only when the viewer is
				// editable; otherwise they keep their previous values, unless the thumbnails-only
				// block below overwrites them.
				if (this.capabilities.PdfViewerEditable)
				{
					#region Toolbars

					// ToolBar

					bool canEditUndo = this.pdfViewer1.CanUndo;
					this.QuickToolStripSplitButtonUndo.Enabled = canEditUndo;

					// The first entry of the stack is read only when CanUndo is true, so an empty
					// stack is never indexed.
					SolidFramework.Model.Pdf.Pages.TransactionCollection undoTransaction = canEditUndo ? this.pdfViewer1.Model.UndoStack[0] : null;

					// With undo available, the tooltip is the Undo_with_operation format filled
					// with that entry's operation name; without it, the plain undo text is used.
					this.QuickToolStripSplitButtonUndo.ToolTipText = canEditUndo ? string.Format(global.Undo_with_operation, undoTransaction.Operation.Name) : global.Undo_command;
					this.AdjustToolTip(this.QuickToolStripSplitButtonUndo, Keys.Z | Keys.Control);

					bool canEditRedo = this.pdfViewer1.CanRedo;
					this.QuickToolStripSplitButtonRedo.Enabled = canEditRedo;

					SolidFramework.Model.Pdf.Pages.TransactionCollection redoTransaction = canEditRedo ? this.pdfViewer1.Model.RedoStack[0] : null;

					this.QuickToolStripSplitButtonRedo.ToolTipText = canEditRedo ? string.Format(global.Redo_with_operation, redoTransaction.Operation.Name) : global.Redo_command;
					this.AdjustToolTip(this.QuickToolStripSplitButtonRedo, Keys.Y | Keys.Control);

					// The quick Save As button follows the viewer's Modified flag; in
					// thumbnails-only mode this value is replaced further down.
					this.QuickToolStripButtonSaveAs.Enabled = this.pdfViewer1.Modified;

					// Both rotate buttons share the availability of the model's RotatePage
					// operation, and both are disabled when there is no model.
					if(this.pdfViewer1.Model != null)
					{
						bool rotateEnabled = this.pdfViewer1.Model.GetOperation(SolidFramework.Model.Pdf.Pages.ModelOperation.RotatePage).Enabled;
						this.ToolStripButtonRotateLeft.Enabled = rotateEnabled;
						this.ToolStripButtonRotateRight.Enabled = rotateEnabled;
					}
					else
					{
						this.ToolStripButtonRotateLeft.Enabled = false;
						this.ToolStripButtonRotateRight.Enabled = false;
					}

					#endregion
				}

				// Save is enabled by unsaved viewer changes, or in thumbnails-only mode by a
				// thumbnails model holding at least one page. Close uses the same thumbnails test,
				// but open pages enable it instead of changes. Print depends only on a loaded
				// model, not on the page count.
				this.MenuPanelButtonSave.Enabled = this.pdfViewer1.Modified || (this.ThumbnailsOnly && this.thumbnailsView.Model != null && this.thumbnailsView.Model.PagesCount > 0);
				this.MenuPanelButtonSaveAs.Enabled = pageCount > 0;
				this.MenuPanelButtonClose.Enabled = pageCount > 0 || (this.ThumbnailsOnly && this.thumbnailsView.Model != null && this.thumbnailsView.Model.PagesCount > 0);
				this.MenuPanelButtonCloseAll.Enabled = pageCount > 0;
				this.MenuPanelButtonProperties.Enabled = pageCount > 0;
				this.MenuPanelButtonPrint.Enabled = this.pdfViewer1.Model != null;

				// The Properties button is hidden in thumbnails-only mode and is otherwise enabled
				// only when pages are open.
				this.ToolStripButtonProperties.Visible = !this.ThumbnailsOnly;
				this.ToolStripButtonProperties.Enabled = pageCount > 0;

				#region Edit

				// Without a model every edit button is disabled, including Search and Select All.
				if (this.pdfViewer1.Model == null)
				{
					this.ToolStripButtonPaste.Enabled = false;
					this.ToolStripButtonCut.Enabled = false;
					this.ToolStripButtonCopy.Enabled = false;
					this.ToolStripButtonSearch.Enabled = false;
	                this.ToolStripButtonSelectAll.Enabled = false;
				}
				else
				{
					#region ToolBar

					this.ToolStripButtonSearch.Enabled = true;
					this.ToolStripButtonSelectAll.Enabled = true;

					// Counts the pages selected in the viewer's thumbnail strip.
					int selectedItems = pdfViewer1.Thumbnails.SelectedItems.Count;

					// Paste and Cut also need the editable capability and a model that is not
					// read-only. Copy checks neither. Because && binds tighter than ||, Copy is
					// selected > 0 || (PageSelections != null && PageSelections.Count > 0): zero
					// selected thumbnails with one page selection still enables it.
					this.ToolStripButtonPaste.Enabled = this.capabilities.PdfViewerEditable && this.pdfViewer1.Thumbnails.ClipboardItems.Count > 0 && !this.pdfViewer1.Model.ReadOnly;
					this.ToolStripButtonCut.Enabled = this.capabilities.PdfViewerEditable && selectedItems > 0 && !this.pdfViewer1.Model.ReadOnly;
					this.ToolStripButtonCopy.Enabled = selectedItems > 0 || this.pdfViewer1.Model.PageSelections != null && this.pdfViewer1.Model.PageSelections.Count > 0;

					#endregion
				}

				#endregion

				#region Convert

				// Convert controls and the dialog launcher are usable only when pages are open.
				this.ToolStripConvertButton.Enabled = pageCount > 0;
	            this.ToolStripConvertOnlyButton.Enabled = pageCount > 0;
	            this.ToolStripConvert.ShowLauncher = pageCount > 0;

				// The common options panel, the page-range prompt and the OCR combo are hidden for
				// PDF/A conversion; the OCR combo is also hidden for image extraction.
				this.ToolStripPanelCommonOptions.Visible = this.converterType != ConverterType.PDFtoPDFA;
				this.ToolStripPanelCommonOptions.Enabled = pageCount > 0;

				this.ToolStripPanelWordOptions.Enabled = pageCount > 0;
				this.ToolStripPanelPDFAOptions.Enabled = pageCount > 0;
				this.ToolStripPanelPDFACompression.Enabled = pageCount > 0;
	            this.ToolStripPanelPowerPoint.Enabled = pageCount > 0;
	            this.ToolStripPanelHTMLOptions.Enabled = pageCount > 0;
				this.ToolStripPanelExcelOptions.Enabled = pageCount > 0;
				this.ToolStripPanelTextOptions.Enabled = pageCount > 0;
				this.ToolStripPanelDataOptions.Enabled = pageCount > 0;
				this.ToolStripPanelImageOptions.Enabled = pageCount > 0;

				// The prompt check boxes are reloaded from the stored options on every pass, so a
				// value changed in stored options shows up on the next update.
				this.ToolStripCheckBoxPromptOptions.Checked = BelsaTra.App.Options.OptionsStorage.Current.PromptForOptions;
				this.ToolStripCheckBoxPromptPageRange.Checked = BelsaTra.App.Options.OptionsStorage.Current.PromptForPageRange;

				this.ToolStripCheckBoxPromptPageRange.Visible = this.converterType != ConverterType.PDFtoPDFA;

				this.ToolStripComboBoxOCR.Visible = this.converterType != ConverterType.PDFtoPDFA && this.converterType != ConverterType.ExtractImages;
				// The OCR list is loaded before the stored language is selected in it, so the
				// selection has items to match.
				this.LoadOCRCombo(this.ToolStripComboBoxOCR);
				this.SelectOCRCombo(this.ToolStripComboBoxOCR, BelsaTra.App.Options.OptionsStorage.Current.OcrLanguageID);

				// Hidden by default; only the PDF/A branch shows it again.
				this.batchValidateButton.Visible = false;

				// Each case hides the option panels of the other converter types and then shows
				// its own. PDF/A shows two panels, its options and its compression panel. Types
				// with no case fall to default, which hides them all.
				switch (converterType)
				{
					case ConverterType.PDFtoPDFA:
						{
							#region PDFtoPDFA

							this.ToolStripPanelWordOptions.Visible = false;
							this.ToolStripPanelPowerPoint.Visible = false;
	                        this.ToolStripPanelHTMLOptions.Visible = false;
							this.ToolStripPanelExcelOptions.Visible = false;
							this.ToolStripPanelTextOptions.Visible = false;
							this.ToolStripPanelDataOptions.Visible = false;
							this.ToolStripPanelImageOptions.Visible = false;

							this.ToolStripCheckBoxPDFASearchableText.Enabled = pageCount > 0;
							this.ToolStripComboBoxPDFACompliance.Enabled = pageCount > 0;

	                        this.ToolStripCheckBoxPDFASearchableText.Checked = BelsaTra.App.Options.OptionsStorage.Current.PdfAAddSearchableLayer;

	                        // The OCR language, compression choice and preserve check box are
	                        // shown only while the searchable-text layer is on.
	                        this.ToolStripComboBoxPDFASearchableOCR.Visible = this.ToolStripCheckBoxPDFASearchableText.Checked;
	                        this.ToolStripComboBoxPDFACompressionSelection.Visible = this.ToolStripCheckBoxPDFASearchableText.Checked;
							this.ToolStripCheckBoxPDFACompressionPreserve.Visible = this.ToolStripCheckBoxPDFASearchableText.Checked;

							this.LoadOCRCombo(ToolStripComboBoxPDFASearchableOCR);
							this.SelectOCRCombo(ToolStripComboBoxPDFASearchableOCR, BelsaTra.App.Options.OptionsStorage.Current.OcrLanguageID);

							this.SelectPDFACombo(ToolStripComboBoxPDFACompliance, BelsaTra.App.Options.OptionsStorage.Current.PdfAValidationMode);

							// With Preserve stored, the box is checked and the compression combo
							// is hidden even when searchable text is on.
							if (BelsaTra.App.Options.OptionsStorage.Current.PdfACompression == SolidFramework.Imaging.Plumbing.ImageCompression.Preserve)
							{
								this.ToolStripCheckBoxPDFACompressionPreserve.Checked = true;

								this.ToolStripComboBoxPDFACompressionSelection.Visible = false;
							}
							else
							{
								this.ToolStripCheckBoxPDFACompressionPreserve.Checked = false;

								this.ToolStripComboBoxPDFACompressionSelection.Visible = this.ToolStripCheckBoxPDFASearchableText.Checked;

								// Several compressions share a combo entry: Zip gives 0, both
								// CCITT4 variants give 1, TIFF LZW and TIFF Flate give 2, and any
								// other value gives 3. For example, a stored CCITT4DoublePage
								// selects index 1.
								switch (BelsaTra.App.Options.OptionsStorage.Current.PdfACompression)
								{
									case SolidFramework.Imaging.Plumbing.ImageCompression.Zip: this.ToolStripComboBoxPDFACompressionSelection.SelectedIndex = 0; break;
									case SolidFramework.Imaging.Plumbing.ImageCompression.CCITT4: this.ToolStripComboBoxPDFACompressionSelection.SelectedIndex = 1; break;
									case SolidFramework.Imaging.Plumbing.ImageCompression.CCITT4DoublePage: this.ToolStripComboBoxPDFACompressionSelection.SelectedIndex = 1; break;
									case SolidFramework.Imaging.Plumbing.ImageCompression.TIFF_LZW_Compressed: this.ToolStripComboBoxPDFACompressionSelection.SelectedIndex = 2; break;
									case SolidFramework.Imaging.Plumbing.ImageCompression.TIFF_Flate_Compressed: this.ToolStripComboBoxPDFACompressionSelection.SelectedIndex = 2; break;
									default: this.ToolStripComboBoxPDFACompressionSelection.SelectedIndex = 3; break;
								}
							}

							this.batchValidateButton.Visible = true;
							// Batch validation needs at least one checked file in the viewer's
							// file list.
							this.batchValidateButton.Enabled = pdfViewer1.FileList.CheckedItems.Count > 0;

							this.ToolStripPanelPDFACompression.Visible = true;
							this.ToolStripPanelPDFAOptions.Visible = true;
							// Invalidate(true) repaints the containing strip and its children
							// after the panel visibility changes.
							this.ToolStripPanelPDFAOptions.GetCurrentParent().Invalidate(true);

							#endregion
							break;
						}

					case ConverterType.PDFtoWord:
						{
							#region PDFtoWord

							this.ToolStripPanelPDFAOptions.Visible = false;
							this.ToolStripPanelPDFACompression.Visible = false;
	                        this.ToolStripPanelPowerPoint.Visible = false;
	                        this.ToolStripPanelHTMLOptions.Visible = false;
							this.ToolStripPanelExcelOptions.Visible = false;
							this.ToolStripPanelTextOptions.Visible = false;
							this.ToolStripPanelDataOptions.Visible = false;
							this.ToolStripPanelImageOptions.Visible = false;

							this.ToolStripPanelWordOptions.Enabled = pageCount > 0;

							#region Mode

							// Maps Unspecified, Advanced and Simple to entries 0, 1 and 2. Any
							// other stored mode throws, which ends the update after the finally
							// block has resumed layout and released the guard counter.
							switch (BelsaTra.App.Options.OptionsStorage.Current.ReconstructionMode)
							{
								case SolidFramework.Converters.Plumbing.ReconstructionMode.Unspecified: this.ToolStripComboBoxReconstructionMode.SelectedIndex = 0; break;
								case SolidFramework.Converters.Plumbing.ReconstructionMode.Advanced: this.ToolStripComboBoxReconstructionMode.SelectedIndex = 1; break;
								case SolidFramework.Converters.Plumbing.ReconstructionMode.Simple: this.ToolStripComboBoxReconstructionMode.SelectedIndex = 2; break;
								default: throw new InvalidOperationException();
							}

							#endregion

							// Launching Word needs a known Word path and an OfficeCalledType of
							// None. The PowerPoint and Excel launch boxes check only their own
							// path.
							this.ToolStripCheckBoxLaunchWord.Enabled = !string.IsNullOrEmpty(SolidEnvironment.Word) && this.OfficeCalledType == OfficeCalledType.None;
							this.ToolStripCheckBoxLaunchWord.Checked = BelsaTra.App.Options.OptionsStorage.Current.LaunchAssociated;
							this.ToolStripCheckBoxDetectTables.Checked = BelsaTra.App.Options.OptionsStorage.Current.DetectTables;

							this.ToolStripPanelWordOptions.Visible = true;

							#endregion
							break;
						}

	                case ConverterType.PDFtoPowerPoint:
	                    {
	                        #region PDFtoPowerPoint

	                        this.ToolStripPanelWordOptions.Visible = false;
	                        this.ToolStripPanelPDFAOptions.Visible = false;
	                        this.ToolStripPanelPDFACompression.Visible = false;
	                        this.ToolStripPanelHTMLOptions.Visible = false;
	                        this.ToolStripPanelExcelOptions.Visible = false;
	                        this.ToolStripPanelTextOptions.Visible = false;
	                        this.ToolStripPanelDataOptions.Visible = false;
	                        this.ToolStripPanelImageOptions.Visible = false;

	                        this.ToolStripCheckBoxLaunchPowerPoint.Enabled = !string.IsNullOrEmpty(SolidEnvironment.PowerPoint);
	                        this.ToolStripCheckBoxLaunchPowerPoint.Checked = BelsaTra.App.Options.OptionsStorage.Current.LaunchAssociated;
                        
	                        this.ToolStripPanelPowerPoint.Visible = true;

	                        #endregion
	                        break;
	                    }

					case ConverterType.PDFtoExcel:
						{
							#region PDFtoExcel

							this.ToolStripPanelWordOptions.Visible = false;
							this.ToolStripPanelPDFAOptions.Visible = false;
							this.ToolStripPanelPDFACompression.Visible = false;
	                        this.ToolStripPanelPowerPoint.Visible = false;
	                        this.ToolStripPanelHTMLOptions.Visible = false;
							this.ToolStripPanelTextOptions.Visible = false;
							this.ToolStripPanelDataOptions.Visible = false;
							this.ToolStripPanelImageOptions.Visible = false;

							this.ToolStripCheckBoxLaunchExcel.Enabled = !string.IsNullOrEmpty(SolidEnvironment.Excel);
							this.ToolStripCheckBoxLaunchExcel.Checked = BelsaTra.App.Options.OptionsStorage.Current.LaunchAssociated;
							this.ToolStripCheckBoxNonTableContent.Checked = BelsaTra.App.Options.OptionsStorage.Current.ConvertContent;
							this.ToolStripCheckBoxTablesSingleSheet.Checked = BelsaTra.App.Options.OptionsStorage.Current.SingleSheet;
							this.ToolStripPanelExcelOptions.Visible = true;

							#endregion
							break;
						}

					case ConverterType.PDFtoText:
						{
							#region PDFtoText

							this.ToolStripPanelWordOptions.Visible = false;
							this.ToolStripPanelPDFAOptions.Visible = false;
							this.ToolStripPanelPDFACompression.Visible = false;
							this.ToolStripPanelPowerPoint.Visible = false;
							this.ToolStripPanelExcelOptions.Visible = false;
	                        this.ToolStripPanelHTMLOptions.Visible = false;
							this.ToolStripPanelDataOptions.Visible = false;
							this.ToolStripPanelImageOptions.Visible = false;

							// The stored text encoding is turned into an Encoding and selected in
							// the combo; a value GetEncoding cannot resolve makes it throw out of
							// UpdateUI.
							BelsaTra.App.Options.EncodingComboItem.Select(this.toolStripTextOptionsEncoding.ComboBox, Encoding.GetEncoding(BelsaTra.App.Options.OptionsStorage.Current.TextEncoding));

							this.ToolStripPanelTextOptions.Visible = true;

							#endregion
							break;
						}

					case ConverterType.ExtractData:
						{
							#region PDFtoData

							this.ToolStripPanelWordOptions.Visible = false;
							this.ToolStripPanelPDFAOptions.Visible = false;
							this.ToolStripPanelPDFACompression.Visible = false;
							this.ToolStripPanelPowerPoint.Visible = false;
							this.ToolStripPanelExcelOptions.Visible = false;
	                        this.ToolStripPanelHTMLOptions.Visible = false;
							this.ToolStripPanelTextOptions.Visible = false;
							this.ToolStripPanelImageOptions.Visible = false;

							// Same as the text branch, but it uses the stored data encoding and
							// the data options combo.
							BelsaTra.App.Options.EncodingComboItem.Select(this.toolStripDataOptionsEncoding.ComboBox, Encoding.GetEncoding(BelsaTra.App.Options.OptionsStorage.Current.EncodingPage));

							this.ToolStripPanelDataOptions.Visible = true;

							#endregion
							break;
						}

					case ConverterType.ExtractImages:
						{
							#region PDFtoImages

							this.ToolStripPanelWordOptions.Visible = false;
							this.ToolStripPanelPDFAOptions.Visible = false;
							this.ToolStripPanelPDFACompression.Visible = false;
							this.ToolStripPanelPowerPoint.Visible = false;
							this.ToolStripPanelExcelOptions.Visible = false;
	                        this.ToolStripPanelHTMLOptions.Visible = false;
							this.ToolStripPanelTextOptions.Visible = false;
							this.ToolStripPanelDataOptions.Visible = false;

							// The DPI combo is shown only when whole pages are rendered; the two
							// radio buttons are always set to opposite values from the one stored
							// flag.
							this.SelectDPICombo(this.ToolStripComboBoxImageDPI, BelsaTra.App.Options.OptionsStorage.Current.ImageDPI);
						
							this.ToolStripRadioButtonImageImages.Checked = BelsaTra.App.Options.OptionsStorage.Current.ExtractImages;
							this.ToolStripRadioButtonImagePages.Checked = !BelsaTra.App.Options.OptionsStorage.Current.ExtractImages;

							this.ToolStripComboBoxImageDPI.Visible = this.ToolStripRadioButtonImagePages.Checked;

							this.ToolStripPanelImageOptions.Visible = true;

							#endregion
							break;
						}

	                    case ConverterType.PDFtoHTML:
	                    {
	                        #region PDFtoHTML

	                        this.ToolStripPanelWordOptions.Visible = false;
	                        this.ToolStripPanelPDFAOptions.Visible = false;
	                        this.ToolStripPanelPDFACompression.Visible = false;
	                        this.ToolStripPanelPowerPoint.Visible = false;
	                        this.ToolStripPanelExcelOptions.Visible = false;
	                        this.ToolStripPanelTextOptions.Visible = false;
	                        this.ToolStripPanelDataOptions.Visible = false;
	                        this.ToolStripPanelImageOptions.Visible = false;

	                        // The HTML launch box uses the same Word path and OfficeCalledType
	                        // test as the Word branch.
	                        this.ToolStripCheckBoxLaunchHtml.Enabled = !string.IsNullOrEmpty(SolidEnvironment.Word) && this.OfficeCalledType == OfficeCalledType.None;
	                        this.ToolStripCheckBoxLaunchHtml.Checked = BelsaTra.App.Options.OptionsStorage.Current.LaunchAssociated;

	                        this.SelectHtmlSplitCombo(this.ToolStripComboBoxHTMLSplit, BelsaTra.App.Options.OptionsStorage.Current.HtmlNavigation);                        

	                        // Each box is checked when its flag is set in the stored value, tested
	                        // as (value & flag) == flag. For example, a stored Pages | Headings
	                        // checks Pages and Headings and clears Bookmarks.
	                        this.ToolStripCheckBoxHTMLPages.Checked = (SolidFramework.Converters.HtmlSingleUsing.Pages == (BelsaTra.App.Options.OptionsStorage.Current.HtmlSingleUsing & SolidFramework.Converters.HtmlSingleUsing.Pages));
	                        this.ToolStripCheckBoxHTMLBookmarks.Checked = (SolidFramework.Converters.HtmlSingleUsing.Bookmarks == (BelsaTra.App.Options.OptionsStorage.Current.HtmlSingleUsing & SolidFramework.Converters.HtmlSingleUsing.Bookmarks));
	                        this.ToolStripCheckBoxHTMLHeadings.Checked = (SolidFramework.Converters.HtmlSingleUsing.Headings == (BelsaTra.App.Options.OptionsStorage.Current.HtmlSingleUsing & SolidFramework.Converters.HtmlSingleUsing.Headings));

                       

	                        // The split radio buttons are set from the stored multiple-file flags
	                        // the same way; whether each group is visible is decided by the
	                        // navigation switch below.
	                        this.ToolStripRadioButtonHTMLSplitPages.Checked = (SolidFramework.Converters.HtmlMultipleUsing.Pages == (BelsaTra.App.Options.OptionsStorage.Current.HtmlMultipleUsing & SolidFramework.Converters.HtmlMultipleUsing.Pages));
	                        this.ToolStripRadioButtonHTMLSplitBookmarks.Checked = (SolidFramework.Converters.HtmlMultipleUsing.Bookmarks == (BelsaTra.App.Options.OptionsStorage.Current.HtmlMultipleUsing & SolidFramework.Converters.HtmlMultipleUsing.Bookmarks));
	                        this.ToolStripRadioButtonHTMLSplitHeadings.Checked = (SolidFramework.Converters.HtmlMultipleUsing.Headings == (BelsaTra.App.Options.OptionsStorage.Current.HtmlMultipleUsing & SolidFramework.Converters.HtmlMultipleUsing.Headings));

	                        // Single hides both groups, Seperate shows only the check boxes, and
	                        // MultipleFolders shows only the radio buttons. Any other value leaves
	                        // their visibility as it was.
	                        switch(BelsaTra.App.Options.OptionsStorage.Current.HtmlNavigation)
	                        {
	                            case SolidFramework.Converters.HtmlNavigation.Single:
	                            {
	                                this.ToolStripCheckBoxHTMLPages.Visible = false;
	                                this.ToolStripCheckBoxHTMLBookmarks.Visible = false;
	                                this.ToolStripCheckBoxHTMLHeadings.Visible = false;

	                                this.ToolStripRadioButtonHTMLSplitPages.Visible = false;
	                                this.ToolStripRadioButtonHTMLSplitBookmarks.Visible = false;
	                                this.ToolStripRadioButtonHTMLSplitHeadings.Visible = false;
                                
	                                break;
	                            }

	                            case SolidFramework.Converters.HtmlNavigation.Seperate:
	                            {
	                                this.ToolStripRadioButtonHTMLSplitPages.Visible = false;
	                                this.ToolStripRadioButtonHTMLSplitBookmarks.Visible = false;
	                                this.ToolStripRadioButtonHTMLSplitHeadings.Visible = false;

	                                this.ToolStripCheckBoxHTMLPages.Visible = true;
	                                this.ToolStripCheckBoxHTMLBookmarks.Visible = true;
	                                this.ToolStripCheckBoxHTMLHeadings.Visible = true;
                                
	                                break;
	                            }

	                            case SolidFramework.Converters.HtmlNavigation.MultipleFolders:
	                            {
	                                this.ToolStripCheckBoxHTMLPages.Visible = false;
	                                this.ToolStripCheckBoxHTMLBookmarks.Visible = false;
	                                this.ToolStripCheckBoxHTMLHeadings.Visible = false;

	                                this.ToolStripRadioButtonHTMLSplitPages.Visible = true;
	                                this.ToolStripRadioButtonHTMLSplitBookmarks.Visible = true;
	                                this.ToolStripRadioButtonHTMLSplitHeadings.Visible = true;
                                
	                                break;
	                            }
	                        }


                      
	                        this.ToolStripPanelHTMLOptions.Visible = true; 
	                        #endregion
	                        break;
	                    }

	                // No options panel is shown, and the batch validate button stays hidden from
	                // the earlier reset.
	                default:
						{
							this.ToolStripPanelWordOptions.Visible = false;
							this.ToolStripPanelPDFAOptions.Visible = false;
							this.ToolStripPanelPDFACompression.Visible = false;
	                        this.ToolStripPanelPowerPoint.Visible = false;
	                        this.ToolStripPanelHTMLOptions.Visible = false;
	                        this.ToolStripPanelExcelOptions.Visible = false;
	                        this.ToolStripPanelTextOptions.Visible = false;
							this.ToolStripPanelDataOptions.Visible = false;
							this.ToolStripPanelImageOptions.Visible = false;
							break;
						}
				}

				// The text, tooltip and image come from the helper methods, which are given no
				// arguments here; conversion is enabled once at least one file in the list is
				// checked.
				this.batchConvertButton.Text = this.GetConvertButtonText();
				this.batchConvertButton.ToolTipText = this.GetConvertButtonToolTipText();
				this.batchConvertButton.Image = this.GetConvertButtonImage();
				this.batchConvertButton.Enabled = pdfViewer1.FileList.CheckedItems.Count > 0;

				#endregion

				#region Scanner

	            // The scan compliance combo shows the stored validation mode only when
	            // PdfACreateAlways is set; otherwise it selects NoValidation.
	            this.SelectPDFACombo(ToolStripComboBoxScanPDFACompliance, BelsaTra.App.Options.OptionsStorage.Current.PdfACreateAlways ? BelsaTra.App.Options.OptionsStorage.Current.PdfAValidationMode : SolidFramework.Plumbing.ValidationMode.NoValidation);

				this.ToolStripCheckBoxScanSearchable.Checked = BelsaTra.App.Options.OptionsStorage.Current.PdfAAddSearchableLayer;
				// The scan OCR combo and the spacer label swap places: exactly one of them is
				// visible, depending on the searchable check box.
				this.ToolStripComboBoxScanOCR.Visible = this.ToolStripCheckBoxScanSearchable.Checked;
				this.ToolStripSpacerLabel3.Visible = !this.ToolStripCheckBoxScanSearchable.Checked;
			
				// Both scan OCR combos are loaded before the stored language is selected in each.
				this.LoadOCRCombo(this.ToolStripComboBoxScanOCR);
	            this.LoadOCRCombo(this.ToolStripComboBoxScanScanOCR);

				this.SelectOCRCombo(this.ToolStripComboBoxScanOCR, BelsaTra.App.Options.OptionsStorage.Current.OcrLanguageID);
				this.SelectOCRCombo(this.ToolStripComboBoxScanScanOCR, BelsaTra.App.Options.OptionsStorage.Current.OcrLanguageID);
				#endregion

				#region ThumbnailsOnly

				// Runs after the toolbar block, so in thumbnails-only mode its undo, redo, Save As
				// and rotate values replace any set earlier from the viewer. Each test first
				// checks that the thumbnails model exists.
				if (this.ThumbnailsOnly)
				{
					this.QuickToolStripSplitButtonUndo.Enabled = this.thumbnailsView.Model != null && this.thumbnailsView.Model.GetOperation(SolidFramework.Model.Pdf.Pages.ModelOperation.Undo).Enabled;
					this.QuickToolStripSplitButtonRedo.Enabled = this.thumbnailsView.Model != null && this.thumbnailsView.Model.GetOperation(SolidFramework.Model.Pdf.Pages.ModelOperation.Redo).Enabled;
					this.QuickToolStripButtonSaveAs.Enabled = this.thumbnailsView.Model != null && this.thumbnailsView.Model.PagesCount > 0;

					bool rotateEnabled = this.thumbnailsView.Model != null && this.thumbnailsView.Model.GetOperation(SolidFramework.Model.Pdf.Pages.ModelOperation.RotatePage).Enabled;
					this.ToolStripButtonRotateRight.Enabled = rotateEnabled;
					this.ToolStripButtonRotateLeft.Enabled = rotateEnabled;

					// Saving to Word is enabled only when the thumbnails model has pages; outside
					// thumbnails-only mode this button is left as it was.
					this.toolStripSavetoWord.Enabled = (this.thumbnailsView.Model != null && this.thumbnailsView.Model.PagesCount > 0);

					if (this.thumbnailsView.Model != null && this.thumbnailsView.Model.PagesCount > 0)
					{
						this.QuickToolStripButtonSaveAs.Enabled = true;
					}
					else
					{
						this.QuickToolStripButtonSaveAs.Enabled = false;
					}

					// Scan copy and cut need a non-empty selection in the thumbnails model.
					if (this.thumbnailsView.Model != null && this.thumbnailsView.Model.Selection.Count > 0)
					{
						this.ToolStripButtonScanCopy.Enabled = true;
						this.ToolStripButtonScanCut.Enabled = true;
					}
					else
					{
						this.ToolStripButtonScanCopy.Enabled = false;
						this.ToolStripButtonScanCut.Enabled = false;
					}
				}

				#endregion

				// The title is the viewer's PopupTitle text followed by the document title.
				this.Text = this.pdfViewer1.PopupTitle + this.pdfViewer1.DocumentTitle;
			}
			finally
			{
				// Layout resumes once for all the changes above, and the guard is released so the
				// next call runs in full.
				this.ResumeLayout();
				this.inUpdateUI--;
			}
		}
        #endregion		

		/// <summary>
		/// True when the licensed application is the PDF to Word or the PDF to Excel converter;
		/// false for any other application.
		/// </summary>
		private bool IsSingleFormatConverter
		{
			get
			{
				return this.capabilities.SolidApplication == BelsaTra.App.SolidApplication.PDFtoWord || this.capabilities.SolidApplication == BelsaTra.App.SolidApplication.PDFtoExcel;
			}
		}

   	}
}
