/*
 * Runs one of three jobs on a separate STA thread while the calling thread waits in a modal
 * progress dialog: a conversion, a PDF transformation, or a rewrite of a PDF's viewer and security
 * settings. Each public entry point stores its inputs in properties, starts a worker through
 * RunWorker, and then calls ShowProgress. The worker routine ends by calling Finished, which takes
 * the dialog reference under lock(this) and closes it, and that releases the caller. An exception
 * on the worker is captured and rethrown on the caller once the dialog returns. When a newer Word
 * is installed, converted .docx files are then opened in Word through COM automation and saved
 * again in the current compatibility mode.
 */
using System;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;

using Microsoft.Office.Interop.Word;

using SolidFramework;
using SolidFramework.Converters;
using SolidFramework.Converters.Plumbing;
using SolidFramework.Forms;
using SolidFramework.Model.Pdf.Pages.Plumbing;
using SolidFramework.Pdf;
using SolidFramework.Pdf.Transformers;

using BelsaTra.App;
using BelsaTra.App.Options;

namespace BelsaTra.Program
{
    using Application = System.Windows.Forms.Application;
    using Font = System.Drawing.Font;
    using PageLayout = SolidFramework.Model.Pdf.Pages.Plumbing.PageLayout;
    using Thread = System.Threading.Thread;
    using Word = Microsoft.Office.Interop.Word;

    /// <summary>
    /// Encapsulates a conversion or a transformation of a file.
    /// </summary>
    public class SolidProcess
    {
        #region Fields

        /// <summary>
        /// Shared by the calling thread and the worker, and guarded by lock(this) in Finished,
        /// ShowProgress and SetProgress. Null after Finished: ShowProgress treats null as already
        /// done, and SetProgress replaces it with a new dialog.
        /// </summary>
        private ProgressForm progressDialog;

        /// <summary>
        /// Set on the worker thread when its routine throws; the calling thread rethrows it once
        /// ShowProgress returns.
        /// </summary>
        private ExceptionDispatchInfo workerException;

        #endregion

        #region Properties

        /// <summary>
        /// Used by DoConvertTo; ConverterPostProcess acts only when this is a PdfToWordConverter.
        /// </summary>
        public Converter Converter { get; set; }

        /// <summary>
        /// Applied by DoTransform; when null, DoTransform only finishes the dialog.
        /// </summary>
        public PdfTransformer Transformer { get; set; }

        public ConverterType ConverterType { get; set; }

        public OptionsStorage Options { get; set; }

        public Form Owner { get; set; }

        /// <summary>
        /// Output path for ConvertTo, and the file that ApplyOptions opens and saves in place.
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// Passed unchanged to Converter.ConvertTo.
        /// </summary>
        public bool Overwrite { get; set; }

        /// <summary>
        /// When non-empty, DoApplyOptions writes it as the document Producer and also sets the
        /// creation date.
        /// </summary>
        public string Producer { get; set; }

        public PdfDocument PdfDocument { get; set; }

        /// <summary>
        /// Filled by DoTransform only when a Transformer is set; otherwise it keeps its earlier
        /// value.
        /// </summary>
        public ITransformationResult TransformationResult { get; set; }

        /// <summary>
        /// Reads the field without the lock, so it returns null once Finished has run.
        /// </summary>
        public ProgressForm Progress
        {
            get { return progressDialog; }
        }

        #endregion

        #region Constructor

        public SolidProcess(Converter converter, Form owner)
        {
            // Processes pending window messages on the calling thread before the dialog is
            // created.
            Application.DoEvents();

            Converter = converter;
            Owner = owner;

            progressDialog = new ProgressForm();
        }

        public SolidProcess(PdfTransformer transformer, Form owner)
        {
            Application.DoEvents();

            Transformer = transformer;
            Owner = owner;

            progressDialog = new ProgressForm();
        }

        /// <summary>
        /// Leaves both Converter and Transformer null, so it suits ApplyOptions. Transform on such
        /// an instance leaves TransformationResult unchanged.
        /// </summary>
        public SolidProcess(Form owner)
        {
            Application.DoEvents();

            Owner = owner;

            progressDialog = new ProgressForm();
        }

        #endregion

        #region Methods

        public void Finished()
        {
            ProgressForm progress = null;
            // The swap to null happens under the lock, so only one caller gets the dialog. A
            // second call, for example from RunWorker after a routine that already finished, finds
            // null and does nothing.
            lock(this)
            {
                progress = progressDialog;
                progressDialog = null;
                if(progress != null)
                    progress.Finished();
            }
        }

        /// <summary>
        /// Blocks the calling thread in a modal loop until the worker calls Finished. The worker
        /// thread is started before this, so Finished can run first; the null check then returns at
        /// once.
        /// </summary>
        private void ShowProgress(Form owner)
        {
            ProgressForm progress = null;
            lock(this)
            {
                if(progressDialog == null)
                    return;
                // The reference is copied under the lock, but ShowDialog runs outside it, so
                // Finished can take the lock while the modal loop is running.
                progress = progressDialog;
            }
            // With the main window as owner, the dialog docks over the PDF viewer if it has a
            // model, or else over the thumbnails view. If neither has a model, DockControl is set
            // to null.
            MainForm form = owner as MainForm;
            if(form != null)
            {
                Control control = null;
                if(form.PdfViewer.Model != null)
                    control = form.PdfViewer;
                else if(form.ThumbnailsView.Model != null)
                    control = form.ThumbnailsView;
                progress.DockControl = control;
            }
            // Uses the Owner property, not the owner argument; every caller shown passes Owner, so
            // the two match.
            progress.ShowDialog(Owner);
        }

        public void SetProgress(Int32 percent)
        {
            lock(this)
            {
                // A call after Finished puts a new form in the field, so progress reported after
                // completion does not hit a null reference.
                if(progressDialog == null)
                    progressDialog = new ProgressForm();
                progressDialog.SetProgress(percent);
            }
        }

        private void ConverterPostProcess(String actualPath)
        {
            // Word is automated through COM on this worker thread, which ConvertTo makes STA. Any
            // other apartment is rejected before Word starts.
            if(Thread.CurrentThread.GetApartmentState() != ApartmentState.STA)
                throw new InvalidOperationException();

            FileVersionInfo currentWordVersion = SolidEnvironment.WordVersion;
            PdfToWordConverter wordConverter = null;
            // Continues only when Word's major file version is above 12 and the converter is a
            // PdfToWordConverter writing Docx. For example, version 12 returns at once, while
            // version 14 with Docx output goes on; any other case returns without doing anything.
            if(currentWordVersion != null && currentWordVersion.FileMajorPart > 12)
            {
                wordConverter = Converter as PdfToWordConverter;
                if(wordConverter == null)
                    return;
                if(wordConverter.OutputType != WordDocumentType.Docx)
                    return;
            }
            else
                return;

            Word.Application word = null;               
            Word.WdAlertLevel oldAlerts = Word.WdAlertLevel.wdAlertsNone;
            try
            {
                // A non-empty path can name only one file, so it is refused when the converter
                // produced more than one result. This throws before Word is created, so the
                // finally block has nothing to clean up.
                if(!String.IsNullOrEmpty(actualPath) && wordConverter.Results.Count > 1)
                    throw new InvalidOperationException();

                word = new Word.Application();

                // Reset the Normal template at the end so changes to styles and text formats are not saved
                oldAlerts = word.DisplayAlerts;

                // Stops Word from showing prompts, so the open, save and close steps run without
                // dialogs on this hidden instance.
                word.DisplayAlerts = Word.WdAlertLevel.wdAlertsNone;

                foreach(IConversionResult result in wordConverter.Results)
                {
                    // Results that did not succeed are skipped. Each successful result must map to
                    // exactly one file; otherwise the loop throws, and the finally block closes
                    // whatever is still open.
                    if(result.Status == ConversionStatus.Success)
                    {
                        if(result.Paths.Count != 1)
                            throw new InvalidOperationException();

                        String path = result.Paths[0];
                        // A given path overrides the result's own path. Because of the earlier
                        // check, this applies to at most one result.
                        if(!String.IsNullOrEmpty(actualPath))
                            path = actualPath;

                        // Opened hidden and kept off Word's recent-files list.
                        Document document = word.Documents.Open(path, AddToRecentFiles: false, Visible: false);

                        // Saves over the same file as an XML document with wdCurrent
                        // compatibility, so the file is stored in the compatibility mode of the
                        // installed Word version.
                        object fileName = path;
                        object fileFormat = Word.WdSaveFormat.wdFormatXMLDocument;
                        document.SaveAs2
                        (
                            ref fileName,               /// FileName
                            ref fileFormat,         /// FileFormat
                            Type.Missing,           /// LockComments
                            Type.Missing,           /// Password
                            Type.Missing,           /// AddToRecentFiles
                            Type.Missing,           /// WritePassword
                            Type.Missing,           /// ReadOnlyRecommended
                            Type.Missing,           /// EmbedTrueTypeFonts
                            Type.Missing,           /// SaveNativePictureFormat
                            Type.Missing,           /// SaveFormsData
                            Type.Missing,           /// SaveAsAOCELetter
                            Type.Missing,           /// Encoding
                            Type.Missing,           /// InsertLineBreaks
                            Type.Missing,           /// AllowSubstitutions
                            Type.Missing,           /// LineEnding
                            Type.Missing,           /// AddBiDiMarks
                            Word.WdCompatibilityMode.wdCurrent
                        );

                        // The file is already written, so closing without saving drops nothing,
                        // and the document's COM reference is released straight after.
                        object saveChanges = Word.WdSaveOptions.wdDoNotSaveChanges;
                        document.Close(ref saveChanges, Type.Missing, Type.Missing);                  
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(document);
                        document = null;                                             
                    }
                }
            }
            finally
            {
                // Runs after success and after any throw once Word has started. It closes any
                // documents still open without saving, restores the earlier alert level, and marks
                // the Normal template as saved before quitting and releasing the Word object.
                if(word != null)
                {
                    if(word.Documents.Count > 0)
                    {
                        object saveChanges = Word.WdSaveOptions.wdDoNotSaveChanges;
                        foreach(_Document oDocument in word.Documents)
                        {
                            oDocument.Close(ref saveChanges, System.Reflection.Missing.Value, System.Reflection.Missing.Value);
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(oDocument);
                        }
                    }
                    word.DisplayAlerts = oldAlerts;
                    Template normalTemplate = word.NormalTemplate;
                    normalTemplate.Saved = true;
                    word.Quit(Type.Missing, Type.Missing, Type.Missing);
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(word);
                    word = null;
                }
            }
        }

        /// <summary>
        /// Worker entry for ConvertTo. The conversion and the Word re-save share one ThreadLock
        /// scope; Finished runs once both finish, and if either throws, RunWorker finishes the
        /// dialog instead.
        /// </summary>
        private static void DoConvertTo(object arguments)
        {
            SolidProcess convertProcess = arguments as SolidProcess;

            // ThreadLock covers the conversion and the Word step together. Finished is called only
            // after it is released.
            using(new ThreadLock())
            {
                convertProcess.Converter.ConvertTo(convertProcess.Path, convertProcess.Overwrite);
                // Passing Path makes the Word step save that file rather than each result's own
                // path, which is why more than one result makes ConverterPostProcess throw.
                convertProcess.ConverterPostProcess(convertProcess.Path);
            }
            convertProcess.Finished();
        }

        /// <summary>
        /// Worker entry for Transform: under ThreadLock it applies Transformer to PdfDocument and
        /// stores the result, then calls Finished.
        /// </summary>
        private static void DoTransform(object arguments)
        {
            SolidProcess process = arguments as SolidProcess;
            using(new ThreadLock())
            {
                if(process.Transformer != null)
                    process.TransformationResult = PdfTransformer.Transform(process.PdfDocument, process.Transformer);
            }
            process.Finished();
        }

        /// <summary>
        /// Worker entry for ApplyOptions. It opens the PDF at Path and resets its viewing settings.
        /// It then rebuilds the open action, viewer preferences, page mode and layout from
        /// OptionsStorage.Current, optionally sets up encryption, stamps the dates, and saves the
        /// file in place.
        /// </summary>
        private static void DoApplyOptions(object arguments)
        {
            SolidProcess process = arguments as SolidProcess;
            using(new ThreadLock())
            {
                using(PdfDocument document = new PdfDocument(process.Path))
                {
                    document.Open();
                    // Clears the open action and viewer preferences and resets layout and mode
                    // first, so settings that are not chosen below do not carry over from the
                    // source file.
                    Catalog catalog = document.Catalog as Catalog;
                    catalog.OpenAction = null;
                    catalog.PageLayout = SolidFramework.Pdf.PageLayout.SinglePage;
                    catalog.PageMode = PageMode.UseNone;
                    catalog.ViewerPreferences = null;
                    // An open action is written unless magnification is Default at 100 percent.
                    // For example, Default at 100 writes none, while Default at 150 writes an XYZ
                    // destination with three null operands.
                    if((OptionsStorage.Current.ViewMagnificationPercent != 100) || (OptionsStorage.Current.ViewMagnification != PageMagnification.Default))
                    {
                        // The destination starts with an indirect reference to the first page,
                        // copied from its original object and generation ids, followed by the
                        // fit-type name. This step needs the document to have at least one page.
                        PdfArray destination = new PdfArray(document);
                        PdfPagesCollection pages = document.GetPages();
                        PdfReference reference = new PdfReference(document);
                        reference.ObjectId = pages[0].OriginalReference.ObjectId;
                        reference.GenerationId = pages[0].OriginalReference.GenerationId;
                        destination.Add(reference);
                        PdfName name = new PdfName(document);
                        destination.Add(name);
                        PdfItem firstCoordinate = null;
                        PdfItem secondCoordinate = null;
                        PdfItem zoom = null;
                        switch(OptionsStorage.Current.ViewMagnification)
                        {
                            /// Default.
                            case PageMagnification.Default:
                                name.Value = "XYZ";
                                firstCoordinate = new PdfNull(document);
                                secondCoordinate = new PdfNull(document);
                                zoom = new PdfNull(document);
                            break;
                            case PageMagnification.XYZ:
                                name.Value = "XYZ";
                                firstCoordinate = new PdfNumber(document);
                                ((PdfNumber)firstCoordinate).Value = -32768;
                                secondCoordinate = new PdfNumber(document);
                                ((PdfNumber)secondCoordinate).Value = -32768;
                                zoom = new PdfNumber(document);
                                ((PdfNumber)zoom).Value = (double)OptionsStorage.Current.ViewMagnificationPercent / 100;
                            break;
                            // Fit takes no operands, so only the page reference and the name go
                            // into the array.
                            case PageMagnification.Fit:
                                name.Value = "Fit";
                            break;
                            case PageMagnification.FitH:
                                name.Value = "FitH";
                                firstCoordinate = new PdfNumber(document);
                                ((PdfNumber)firstCoordinate).Value = -32768;
                            break;
                            case PageMagnification.FitV:
                                name.Value = "FitV";
                                firstCoordinate = new PdfNumber(document);
                                ((PdfNumber)firstCoordinate).Value = -32768;
                            break;
                            case PageMagnification.FitBH:
                                name.Value = "FitBH";
                                firstCoordinate = new PdfNumber(document);
                                ((PdfNumber)firstCoordinate).Value = -32768;
                            break;
                        }
                        // Operands are added in order and only when set, so each fit type gets
                        // just the operands its case created.
                        if(firstCoordinate != null)
                            destination.Add(firstCoordinate);
                        if(secondCoordinate != null)
                            destination.Add(secondCoordinate);
                        if(zoom != null)
                            destination.Add(zoom);

                        catalog.OpenAction = destination;
                    }
                    // A preferences dictionary is built only when at least one window option is
                    // on, and it takes the place of the preferences cleared earlier.
                    if((OptionsStorage.Current.ViewHideToolbars) ||
                        (OptionsStorage.Current.ViewHideMenubar) ||
                        (OptionsStorage.Current.ViewHideControls) ||
                        (OptionsStorage.Current.ViewWindowResize) ||
                        (OptionsStorage.Current.ViewWindowCenter) ||
                        (OptionsStorage.Current.ViewWindowShow != WindowShow.None) ||
                        (OptionsStorage.Current.ViewWindowFullScreen))
                    {
                        PdfDictionary preferences = new PdfDictionary(document);
                        if(OptionsStorage.Current.ViewHideToolbars)
                        {
                            PdfBoolean hideTools = new PdfBoolean(document);
                            hideTools.Value = true;
                            preferences["HideToolbar"] = hideTools;
                        }
                        if(OptionsStorage.Current.ViewHideMenubar)
                        {
                            PdfBoolean hideMenu = new PdfBoolean(document);
                            hideMenu.Value = true;
                            preferences["HideMenubar"] = hideMenu;
                        }
                        if(OptionsStorage.Current.ViewHideControls)
                        {
                            PdfBoolean hideControls = new PdfBoolean(document);
                            hideControls.Value = true;
                            preferences["HideWindowUI"] = hideControls;
                        }
                        if(OptionsStorage.Current.ViewWindowResize)
                        {
                            PdfBoolean fitWindow = new PdfBoolean(document);
                            fitWindow.Value = true;
                            preferences["FitWindow"] = fitWindow;
                        }
                        if(OptionsStorage.Current.ViewWindowCenter)
                        {
                            PdfBoolean center = new PdfBoolean(document);
                            center.Value = true;
                            preferences["CenterWindow"] = center;
                        }
                        // Any WindowShow value other than None turns on DisplayDocTitle.
                        if(OptionsStorage.Current.ViewWindowShow != WindowShow.None)
                        {
                            PdfBoolean show = new PdfBoolean(document);
                            show.Value = true;
                            preferences["DisplayDocTitle"] = show;
                        }
                        // The page mode used after leaving full screen follows the chosen
                        // navigation tab.
                        if(OptionsStorage.Current.ViewWindowFullScreen)
                        {
                            PdfName mode = new PdfName(document);
                            switch(OptionsStorage.Current.ViewNavigationTab)
                            {
                                case NavigationTab.None:
                                    mode.Value = "UseNone";
                                break;

                                case NavigationTab.Outline:
                                    mode.Value = "UseOutlines";
                                break;

                                case NavigationTab.Thumbnails:
                                    mode.Value = "UseThumbs";
                                break;

                                case NavigationTab.OptionalContent:
                                    mode.Value = "UseOC";
                                break;

                                case NavigationTab.Attachments:
                                    mode.Value = "UseAttachments";
                                break;
                            }
                            preferences["NonFullScreenPageMode"] = mode;
                        }

                        document.CatalogDictionary["ViewerPreferences"] = preferences;
                    }
                    // Full screen sets the catalog page mode; otherwise the navigation tab chooses
                    // it.
                    if(OptionsStorage.Current.ViewWindowFullScreen)
                        catalog.PageMode = PageMode.FullScreen;
                    else
                    {
                        switch(OptionsStorage.Current.ViewNavigationTab)
                        {
                            case NavigationTab.None:
                                catalog.PageMode = PageMode.UseNone;
                                break;

                            case NavigationTab.Outline:
                                catalog.PageMode = PageMode.UseOutline;
                                break;

                            case NavigationTab.Thumbnails:
                                catalog.PageMode = PageMode.UseThumbnails;
                                break;

                            case NavigationTab.OptionalContent:
                                catalog.PageMode = PageMode.UseOptionalContent;
                                break;

                            case NavigationTab.Attachments:
                                catalog.PageMode = PageMode.UseAttachments;
                                break;
                        }
                    }
                    // A layout value without a case here keeps the SinglePage layout set at the
                    // start.
                    switch(OptionsStorage.Current.ViewPageLayout)
                    {
                        case PageLayout.Single:
                            catalog.PageLayout = SolidFramework.Pdf.PageLayout.SinglePage;
                        break;
                        case PageLayout.OneColumn:
                            catalog.PageLayout = SolidFramework.Pdf.PageLayout.OneColumn;
                        break;
                        case PageLayout.Continuous:
                            catalog.PageLayout = SolidFramework.Pdf.PageLayout.TwoPageRight;
                            break;
                        case PageLayout.Facing:
                            catalog.PageLayout = SolidFramework.Pdf.PageLayout.TwoPageLeft;
                        break;
                        case PageLayout.FacingRight:
                            catalog.PageLayout = SolidFramework.Pdf.PageLayout.TwoColumnLeft;
                        break;
                        case PageLayout.Cover:
                            catalog.PageLayout = SolidFramework.Pdf.PageLayout.TwoColumnRight;
                        break;
                    }
                    // Stays null unless a password option is on and the algorithm is not None, and
                    // null leads to a plain Save below.
                    PdfPasswordSecurityHandler securityHandler = null;
                    if((OptionsStorage.Current.SecurityUsingDocumentPassword) ||
                        (OptionsStorage.Current.SecurityUsingPermissionsPassword))
                    {
                        if(OptionsStorage.Current.SecurityEncryptionAlgorithm != EncryptionAlgorithm.None)
                        {
                            securityHandler = new PdfPasswordSecurityHandler();
                            if(OptionsStorage.Current.SecurityUsingDocumentPassword)
                            {
                                // A document password on its own is used as the owner password
                                // too, and grants all protected options.
                                securityHandler.OpenPassword = Security.GetUnsecuredString(OptionsStorage.Current.DocumentPassword);
                                securityHandler.OwnerPassword = securityHandler.OpenPassword;
                                securityHandler.Permissions = AccessPermissions.EnableProtectedOptionsAll;
                            }
                            if(OptionsStorage.Current.SecurityUsingPermissionsPassword)
                            {
                                // The permissions password replaces the owner password and starts
                                // permissions again from None, which drops the grants set by the
                                // document-password branch.
                                securityHandler.OwnerPassword = Security.GetUnsecuredString(OptionsStorage.Current.PermissionsPassword);
                                securityHandler.Permissions = AccessPermissions.None;
                                // With only a permissions password, the file opens without a
                                // password and the restrictions apply to everyone who opens it.
                                if(securityHandler.OpenPassword == null)
                                    securityHandler.OpenPassword = string.Empty;
                            }
                            securityHandler.EncryptionAlgorithm = OptionsStorage.Current.SecurityEncryptionAlgorithm;
                            // Permission bits are added by group onto None. For example,
                            // FullPrintingAllowed with FormFilling and copying on gives
                            // EnablePrinting, EnableHighQualityPrinting, EnableFillInFormFields
                            // and EnableExtractContent.
                            if(OptionsStorage.Current.SecurityUsingPermissionsPassword)
                            {
                                /// Printing.
                                AccessPermissions permissions = securityHandler.Permissions;
                                switch(OptionsStorage.Current.SecurityPrintingAllowed)
                                {
                                    case RestrictedPrinting.DegradedPrintingOnly:
                                        permissions |= AccessPermissions.EnablePrinting;
                                        break;
                                    case RestrictedPrinting.FullPrintingAllowed:
                                        permissions |= (AccessPermissions.EnablePrinting | AccessPermissions.EnableHighQualityPrinting);
                                        break;
                                    case RestrictedPrinting.EnableNone:
                                        break;
                                }
                                /// Place on Document.
                                switch(OptionsStorage.Current.SecurityChangesAllowed)
                                {
                                    case RestrictedChangesAllowed.InsertDelete:
                                        permissions |= AccessPermissions.EnableAssembleDocument;
                                        break;
                                    case RestrictedChangesAllowed.FormFilling:
                                        permissions |= AccessPermissions.EnableFillInFormFields;
                                        break;
                                    case RestrictedChangesAllowed.CommentsFormFilling:
                                        permissions |= AccessPermissions.EnableModifyAnnotations | AccessPermissions.EnableFillInFormFields;
                                        break;
                                    case RestrictedChangesAllowed.AllEditingExceptExtracting:
                                        permissions |= AccessPermissions.EnableModifyContents | AccessPermissions.EnableModifyAnnotations | AccessPermissions.EnableFillInFormFields;
                                        break;
                                    case RestrictedChangesAllowed.EnableNone:
                                        break;
                                }
                                /// Content Copying.
                                if(OptionsStorage.Current.SecurityEnableCopying)
                                    permissions |= AccessPermissions.EnableExtractContent;
                                /// Access for screenreader devices.                                 
                                if(OptionsStorage.Current.SecurityEnableReader)
                                    permissions |= AccessPermissions.EnableExtractContentForAccessibility;
                                securityHandler.Permissions = permissions;
                            }
                        }
                    }
                    // One timestamp is used for both dates so they match; the creation date is
                    // written only when Producer is non-empty.
                    PdfDate oDate = new PdfDate(DateTime.Now);
                    if(!String.IsNullOrEmpty(process.Producer))
                    {
                        document.Info.Producer = process.Producer;
                        document.Info.CreationDate = oDate;
                    }
                    document.Info.ModificationDate = oDate;
                    document.Dirty = true;
                    // Without a security handler the file is saved unencrypted; otherwise
                    // SaveProtected applies the passwords and permissions.
                    if(securityHandler == null)
                        document.Save();
                    else
                    {
                        NativeError res = document.SaveProtected(securityHandler);
                        // A failed protected save throws; RunWorker then finishes the progress
                        // dialog and the caller rethrows.
                        if(res != NativeError.Success)
                            throw new InvalidOperationException();
                    }
                    document.Dispose();
                }
            }
            process.Finished();
        }

        /// <summary>
        /// Runs a worker routine. If it throws, the dialog is still finished and the exception is
        /// kept for the calling thread, which rethrows it after ShowProgress.
        /// </summary>
        private static void RunWorker(ParameterizedThreadStart routine, object arguments)
        {
            SolidProcess process = arguments as SolidProcess;
            try
            {
                routine(arguments);
            }
            catch(Exception exception)
            {
                // Captured before Finished, so the exception is already stored when ShowProgress
                // returns on the caller. Throw keeps the worker's original stack trace.
                process.workerException = ExceptionDispatchInfo.Capture(exception);
                process.Finished();
            }
        }

        /// <summary>
        /// Starts the conversion on a named STA background thread, then blocks in the modal
        /// progress dialog until the worker calls Finished, and rethrows what the worker threw.
        /// </summary>
        public void ConvertTo(String path, Boolean overwrite)
        {
            Path = path;
            Overwrite = overwrite;

            // The lambda passes the static routine through RunWorker, and thread.Start(this)
            // supplies this instance as the argument.
            ParameterizedThreadStart proc = arguments => RunWorker(DoConvertTo, arguments);
            Thread thread = new Thread(proc);
            // Must be STA, because ConverterPostProcess throws on any other apartment.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Name = "SolidProcess DoConvertTo";
            thread.Start(this);
            ShowProgress(Owner);
            // Rethrown only after the dialog has closed, so the caller never gets an exception
            // while the modal loop is running.
            if(workerException != null)
                workerException.Throw();
        }

        public void Transform(PdfDocument document)
        {
            PdfDocument = document;
            // Recreates the dialog if an earlier run on this instance cleared it, so the same
            // instance can run Transform again.
            progressDialog = progressDialog ?? new ProgressForm();

            ParameterizedThreadStart proc = arguments => RunWorker(DoTransform, arguments);
            Thread thread = new Thread(proc);
            thread.SetApartmentState(ApartmentState.STA);
            thread.Name = "SolidProcess DoTransform";
            thread.Start(this);
            ShowProgress(Owner);
            if(workerException != null)
                workerException.Throw();
        }

        /// <summary>
        /// Uses the same start-then-show sequence as ConvertTo, with DoApplyOptions as the worker,
        /// to rewrite the PDF at path in place.
        /// </summary>
        internal void ApplyOptions(String path, OptionsStorage optionsStorage, String producer)
        {
            Path = path;
            Options = optionsStorage;
            Producer = producer;

            ParameterizedThreadStart proc = arguments => RunWorker(DoApplyOptions, arguments);
            Thread thread = new Thread(proc);
            thread.SetApartmentState(ApartmentState.STA);
            thread.Name = "SolidProcess DoApplyOptions";
            thread.Start(this);
            ShowProgress(Owner);
            if(workerException != null)
                workerException.Throw();
        }

        #endregion
    }
}
