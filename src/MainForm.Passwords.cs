/*
 * Checks PDF passwords and permissions for the main form's viewer, picks the clipboard copy mode,
 * and turns viewer area selections into page-numbered rectangles. GetNeedOwnerForConversion reads
 * the permission info of the document loaded in the viewer. VerifyOwnerPassword opens a temporary
 * copy of a file and keeps prompting for a password until the file opens with no or owner
 * authentication, or the user cancels. The two copy methods check which kind of selection exists,
 * then call DoCopyToClipBoard with true for whole pages or false for areas. ConvertToSelectedAreas
 * undoes page rotation and builds a SelectedAreas collection.
 */
using Syncfusion.Windows.Forms.Tools;

using SolidFramework;
using SolidFramework.Converters;
using SolidFramework.Converters.Plumbing;
using SolidFramework.Forms;
using SolidFramework.Plumbing;

using BelsaTra.App.Forms;

using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace BelsaTra.Program
{
    public partial class MainForm : RibbonForm
    {
        private SolidFramework.Forms.PdfViewer pdfViewer1;

        /// <summary>
        /// Whatever isSelectedArea is, this returns true only when the viewer's document was opened
        /// with user authentication and its permissions lack ExtractContents.
        /// </summary>
        private bool GetNeedOwnerForConversion(bool isSelectedArea)
        {
            bool needOwner = false;
            if (SolidFramework.Pdf.AuthenticationModeType.User == this.pdfViewer1.Model.ReadOnlyInfo.AuthenticationMode)
            {
                if (isSelectedArea)
                {
                    // Masking keeps just the ExtractContents bit, so the comparison is true
                    // exactly when that bit is clear.
                    needOwner = SolidFramework.Pdf.AccessPermissionsType.ExtractContents != (this.pdfViewer1.Model.ReadOnlyInfo.AccessPermissions & SolidFramework.Pdf.AccessPermissionsType.ExtractContents);
                }
                else
                {
                    needOwner = SolidFramework.Pdf.AccessPermissionsType.ExtractContents != (this.pdfViewer1.Model.ReadOnlyInfo.AccessPermissions & SolidFramework.Pdf.AccessPermissionsType.ExtractContents);
                }
            }

            return needOwner;
        }

        /// <summary>
        /// On OK, password holds the value that opened the file, which may be empty. On Cancel, it
        /// holds the last value tried.
        /// </summary>
        private DialogResult VerifyOwnerPassword(string pdfPath, ref string password)
        {
            DialogResult result = DialogResult.Cancel;

            if (password == null)
            {
                password = string.Empty;
            }

            // The loop opens a temporary copy of the file, which is deleted once the loop ends.
            string tempPdfPath = Utilities.CreateUniqueTempFileName(".pdf");
            Utilities.FileCopy(pdfPath, tempPdfPath, true);
            // Each pass reopens the copy with the current password. continue retries with a newly
            // entered one, and break ends the loop.
            while (true)
            {
                using (SolidFramework.Pdf.PdfDocument tryPDF = new SolidFramework.Pdf.PdfDocument(tempPdfPath))
                {
                    bool needPassword = false;
                    try
                    {
                        if (string.IsNullOrEmpty(password))
                        {
                            tryPDF.Open();
                        }
                        else
                        {
                            tryPDF.Open(password);
                        }
                        // User mode means the password gave only user rights, so the owner
                        // password is asked for again.
                        switch (tryPDF.AuthenticationMode)
                        {
                            case SolidFramework.Pdf.AuthenticationModeType.None: result = DialogResult.OK; break;
                            case SolidFramework.Pdf.AuthenticationModeType.Owner: result = DialogResult.OK; break;
                            case SolidFramework.Pdf.AuthenticationModeType.User: needPassword = true; break;

                            // This exception has the default message, so the catch below rethrows
                            // it.
                            default: throw new InvalidOperationException();
                        }
                    }
                    catch (InvalidOperationException exception)
                    {
                        // A locked file is reported through an exception whose message contains
                        // this text. It is handled like user mode, and any other failure
                        // propagates.
                        if (exception.Message.Contains("file is password protected"))
                        {
                            needPassword = true;
                        }
                        else
                        {
                            throw exception;
                        }
                    }

                    if (needPassword)
                    {
                        using (PasswordForm form = new PasswordForm(Path.GetFileName(pdfPath)))
                        {
                            form.Prompt = Utilities.ProcessResourceTags(BelsaTra.App.Properties.Resources.Cmn_Label_OwnerPasswordColon);
                            // If the dialog is not confirmed, control falls to the break and the
                            // result stays Cancel.
                            if (form.ShowDialog(this) == DialogResult.OK)
                            {
                                password = form.Password;
                                continue;
                            }
                        }
                    }

                    break;
                }
            }

            Utilities.FileDelete(tempPdfPath);
            return result;
        }
        void DoCopyPagesToClipBoard() {
            // Copying pages needs whole-page selections and no area selections. Having both
            // throws.
            if (this.pdfViewer1.Model.Selection.Count != 0) {
                if (this.pdfViewer1.Model.PageSelections != null && this.pdfViewer1.Model.PageSelections.Count > 0) { throw new InvalidOperationException(); }
                DoCopyToClipBoard(true);
            }
        }

        void DoCopyAreaToClipBoard() {
            // Copying an area needs at least one area selection and no page selection.
            if (this.pdfViewer1.Model.PageSelections == null) { throw new InvalidOperationException(); }
            if (this.pdfViewer1.Model.PageSelections.Count == 0) { throw new InvalidOperationException(); }
            if (this.pdfViewer1.Model.Selection.Count > 0) { throw new InvalidOperationException(); }
            DoCopyToClipBoard(false);
        }

        /// <summary>
        /// Returns null for a null collection and an empty SelectedAreas for an empty one.
        /// </summary>
        private SelectedAreas ConvertToSelectedAreas(PageSelectionsCollection pageSelections)
        {
            SelectedAreas selectedAreas = null;
            if (pageSelections != null)
            {
                selectedAreas = new SelectedAreas();

                foreach (SolidFramework.Model.Pdf.Pages.PageSelection selection in pageSelections)
                {

                    // The int casts drop fractional parts of page and area sizes.
                    int oldPageHeight = (int)selection.Page.Height; //This is the height of the page of the original document
                    int oldPageWidth = (int)selection.Page.Width; //This is the width of the page of the original document
                    int areaWidth = (int)selection.Area.Size.Width; //This is the width of the area selected on the original document
                    int areaHeight = (int)selection.Area.Size.Height; //This is the height of the area selected on the original document
                    int areaLeftTopX = (int)selection.Area.Location.X; //This is the x position of the starting top left hand corner of the area selected on the original document
                    // Flips the vertical axis so Y is measured from the opposite page edge. For
                    // example, with height 792, Y 100 and area height 50, the result is 792 - 150
                    // = 642.
                    int areaLeftTopY = oldPageHeight - (int)(selection.Area.Location.Y + areaHeight); //This is the y position of the starting top left hand corner of the area selected on the original document

                    // The total rotation is the page's original rotation plus the view rotation,
                    // normalized. Only 0, 90, 180 and 270 are handled, and anything else throws.
                    int rotation = SolidFramework.Model.Pdf.Pages.PagesModelBase.NormalizeRotation(selection.Page.OriginalPdfPageRotation + selection.Page.ViewRotate);

                    //rotate back
                    switch (rotation)
                    {
                        case 0:
                            break;

                        // Width and height swap because the area was drawn on the turned view. For
                        // example, with height 792, X 100, Y 642, width 200 and height 50, the
                        // result is X 100, Y 100, width 50, height 200.
                        case 90:
                            int temp = areaLeftTopX;
                            areaLeftTopX = oldPageHeight - (areaLeftTopY + areaHeight);
                            areaLeftTopY = temp;

                            int temp1 = areaHeight;
                            areaHeight = areaWidth;
                            areaWidth = temp1;

                            break;

                        // A half turn mirrors both axes, so each corner is measured from the far
                        // edge.
                        case 180:
                            areaLeftTopY = oldPageHeight - (areaLeftTopY + areaHeight);
                            areaLeftTopX = oldPageWidth - (areaLeftTopX + areaWidth);
                            break;

                        // Mirrors the 90 case, using page width to recompute Y, then swaps the
                        // sides.
                        case 270:
                            int temp2 = areaLeftTopY;
                            areaLeftTopY = oldPageWidth - (areaLeftTopX + areaWidth);
                            areaLeftTopX = temp2;

                            int temp3 = areaHeight;
                            areaHeight = areaWidth;
                            areaWidth = temp3;

                            break;

                        default:
                            {
                                throw new InvalidOperationException();
                            }
                    }

                    SolidFramework.Model.Pdf.Pages.PdfPageHolder currentPage = selection.Page as SolidFramework.Model.Pdf.Pages.PdfPageHolder;
                    if (null != currentPage)
                    {
                        // For PdfPageHolder pages, the corner is shifted by the visible box's
                        // origin. Other page types keep the unshifted values.
                        areaLeftTopX = areaLeftTopX + (int)currentPage.PdfVisibleBox.X;
                        areaLeftTopY = areaLeftTopY + (int)currentPage.PdfVisibleBox.Y;
                    }

                    // The page number passed is CurrentIndex plus one.
                    selectedAreas.Add(new SelectedArea(selection.Page.CurrentIndex + 1, areaLeftTopX, areaLeftTopY, areaWidth, areaHeight));
                }
            }

            return selectedAreas;
        }
    }
}
