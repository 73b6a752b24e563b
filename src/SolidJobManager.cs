/*
 * Converts PDF sources to Word documents in steps the caller drives in order. BuildPathSets fills
 * the shared job list with sources and targets. ProcessJobs submits them all to one processor
 * behind a progress dialog, then copies each result and writes its status into the file list, and
 * OfferLaunch opens the outputs. When ProcessJobs returns false, PromptForPasswords trims the list
 * to the password failures and asks for each, so ProcessJobs can run again on just those.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

using SolidFramework;
using SolidFramework.Converters;
using SolidFramework.Converters.Plumbing;
using SolidFramework.Forms;
using SolidFramework.Plumbing;
using SolidFramework.Services;

using BelsaTra.App.Forms;
using BelsaTra.App.Options;

namespace BelsaTra.Program
{
    /// <summary>
    /// Runs the conversion of the current document, or in batch mode of every checked file of
    /// the list, to Word: picks each target, asks before overwriting, submits the jobs, copies
    /// the results and writes each file's status into the list.
    /// </summary>
    public class SolidJobManager
    {
        private readonly MainForm owner;
        private readonly ListView fileList;
        private readonly bool batchMode;
        /// <summary>
        /// Shared between all the steps: rebuilt by BuildPathSets, trimmed by the overwrite prompt
        /// and by PromptForPasswords.
        /// </summary>
        private readonly List<JobInformation> jobs = new List<JobInformation>();
        /// <summary>
        /// Jobs of the latest run whose source was refused for its password; cleared at the start
        /// of each run.
        /// </summary>
        private readonly List<JobInformation> failedPasswords = new List<JobInformation>();

        public SolidJobManager(MainForm owner, ListView fileList, ConverterType converterType, bool batchMode)
        {
            this.owner = owner;
            this.fileList = fileList;
            this.batchMode = batchMode;
        }

        public JobStatus LastStatus { get; private set; }

        /// <summary>
        /// Picks the sources and their targets. In Office mode the target is the file Word asked
        /// for, and its extension gives the Word format. Cancel at the overwrite prompt cancels
        /// the conversion.
        /// </summary>
        public DialogResult BuildPathSets(string originalPath, bool isUntitled, string tempPath, ref WordDocumentType wordDocumentType, string officeFileName)
        {
            // Each build starts from an empty list, so jobs from a previous conversion are not
            // carried over.
            jobs.Clear();
            if (!string.IsNullOrEmpty(officeFileName))
            {
                // A target named by Word fixes the format from its extension, case ignored:
                // report.RTF gives Rtf, while .doc or any other extension gives DocX.
                wordDocumentType = Path.GetExtension(officeFileName).ToLowerInvariant() == ".rtf" ? WordDocumentType.Rtf : WordDocumentType.DocX;
            }
            string extension = wordDocumentType == WordDocumentType.Rtf ? ".rtf" : ".docx";

            if (batchMode)
            {
                foreach (ListViewItem item in fileList.CheckedItems)
                {
                    // Each checked row carries its path and any password already entered in its
                    // Tag.
                    FileListData data = (FileListData)item.Tag;
                    jobs.Add(new JobInformation { SourcePath = data.Path, KnownPassword = data.Password, Item = item, OutputPath = GetTarget(data.Path, false, extension) });
                }
            }
            else
            {
                // Single mode converts the working copy at tempPath but names the target after
                // originalPath; the row is the one at the viewer's current file index, or none
                // when the list is empty.
                ListViewItem item = fileList.Items.Count > 0 ? fileList.Items[owner.PdfViewer.GetCurrentFile()] : null;
                JobInformation job = new JobInformation { SourcePath = tempPath, Item = item };
                job.KnownPassword = item == null ? null : ((FileListData)item.Tag).Password;
                job.OutputPath = string.IsNullOrEmpty(officeFileName) ? GetTarget(originalPath, isUntitled, extension) : officeFileName;
                jobs.Add(job);
            }

            // No prompt is needed when overwriting is allowed in the options or when Word itself
            // chose the target file.
            if (OptionsStorage.Current.OverwriteFile || !string.IsNullOrEmpty(officeFileName))
                return DialogResult.OK;

            List<JobInformation> existing = jobs.FindAll(job => File.Exists(job.OutputPath));
            if (existing.Count == 0)
                return DialogResult.OK;

            // One clash names the file in the question; two or more use the general question.
            string question = existing.Count == 1 ?
                string.Format(global.AlreadyExists_Question, Path.GetFileName(existing[0].OutputPath)) :
                global.AlreadyExistsFiles_Question;
            DialogResult result = SolidMessageBox.Show(owner, question, owner.PdfViewer.PopupTitle, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
            if (result == DialogResult.No)
            {
                // The files that would be overwritten are left out; the others still convert.
                jobs.RemoveAll(job => existing.Contains(job));
                // Example: three jobs with two existing targets, No leaves one job and returns OK;
                // with every target existing, No leaves none and cancels.
                if (jobs.Count == 0)
                    return DialogResult.Cancel;
            }
            // Yes keeps every job and overwrites; only Cancel, or a No that left nothing, stops
            // the conversion.
            return result == DialogResult.Cancel ? DialogResult.Cancel : DialogResult.OK;
        }

        private static string GetTarget(string sourcePath, bool isUntitled, string extension)
        {
            // Untitled documents use the temp folder as the fallback base and a fixed untitled
            // name; others use the source folder and name, so C:\docs\a.pdf with .docx gives
            // a.docx inside the folder the options resolve.
            string folder = OptionsStorage.GetOutputDirectory(
                OptionsStorage.Current.TargetFolderList,
                OptionsStorage.Current.CurrentSelectedFolder,
                isUntitled ? Path.GetTempPath() : Path.GetDirectoryName(sourcePath),
                isUntitled);
            string name = isUntitled ? global.UntitledDocument : Path.GetFileNameWithoutExtension(sourcePath);
            return Path.Combine(folder, name + extension);
        }

        /// <summary>
        /// Converts every source. Returns false when a source could not be opened for want of its
        /// password; PromptForPasswords then asks for those and the jobs run again.
        /// </summary>
        public bool ProcessJobs(PageRange pageRange, SelectedAreas selectedAreas, Control dock, WordDocumentType wordDocumentType)
        {
            // Cleared so that only this run's password failures decide the return value.
            failedPasswords.Clear();

            // The trial mark goes on every conversion while the program is unlicensed.
            BelsaTra.App.Application app = BelsaTra.App.Application.Instance;
            string trialMarkFile = Path.Combine(app.UserPath, "SolidDefault_DocTrial");
            // An old mark is deleted first and rewritten only while VerifyUser is false, so a
            // licensed run finds no file and submits no watermark.
            if (File.Exists(trialMarkFile))
                File.Delete(trialMarkFile);
            if (app.VerifyUser() == false)
                Properties.Resources.watermark.Save(trialMarkFile, System.Drawing.Imaging.ImageFormat.Png);

            List<PdfToWordJobEnvelope> envelopes = new List<PdfToWordJobEnvelope>();
            using (JobProcessor processor = new JobProcessor())
            {
                foreach (JobInformation job in jobs)
                {
                    PdfToWordJobEnvelope envelope = new PdfToWordJobEnvelope();
                    envelope.SourcePath = job.SourcePath;
                    envelope.Password = job.KnownPassword;
                    // Links the envelope back to its job so the results loop can find its target
                    // and list row.
                    envelope.CustomData = job;
                    envelope.PageRange = pageRange;
                    envelope.SelectedAreas = selectedAreas;
                    envelope.ImageWatermarkPath = File.Exists(trialMarkFile) ? trialMarkFile : null;
                    envelope.GraphicsAsImages = OptionsStorage.Current.VectorsAsImages;
                    envelope.AutoRotate = OptionsStorage.Current.AutoRotate;
                    envelope.KeepBackgroundColorText = OptionsStorage.Current.KeepBackgroundColorText;
                    envelope.KeepInvisibleText = OptionsStorage.Current.KeepInvisibleText;
                    envelope.OcrEngine = OptionsStorage.Current.RecoveryEngine;
                    envelope.OcrLanguage = OptionsStorage.Current.OcrLanguageID;
                    envelope.NseMode = OptionsStorage.Current.TextRecoveryNSE;
                    envelope.OcrMode = OptionsStorage.Current.TextRecovery;
                    envelope.HeaderAndFooterMode = OptionsStorage.Current.HeaderAndFooterMode;
                    envelope.DetectLists = OptionsStorage.Current.DetectLists;
                    envelope.DetectTables = OptionsStorage.Current.DetectTables;
                    // Annotations convert as Office markup only when that option is on.
                    envelope.MarkupAnnotConversionType = OptionsStorage.Current.Annotations ?
                        MarkupAnnotConversionType.Office :
                        MarkupAnnotConversionType.None;
                    envelope.OutputType = wordDocumentType;
                    envelope.ReconstructionMode = OptionsStorage.Current.ReconstructionMode;
                    envelopes.Add(envelope);
                    processor.SubmitJob(envelope);
                }
                // Processing starts only after every job is queued.
                processor.Running = true;

                ProgressForm progress = new ProgressForm();
                progress.DockControl = dock;
                progress.SetProgressByMultipleJobs(processor);
                // The modal progress dialog blocks here; the processor is disposed when the using
                // block ends after the dialog closes.
                progress.ShowDialog(owner);
            }

            foreach (PdfToWordJobEnvelope envelope in envelopes)
            {
                JobInformation job = (JobInformation)envelope.CustomData;
                // Overwritten for every envelope, so after the loop it holds the last job's
                // status, or ConversionFailed if that job's copy failed.
                LastStatus = envelope.Status;
                string status;
                if (envelope.Status == JobStatus.Success)
                {
                    try
                    {
                        // The converted file is copied from the first output path over any
                        // existing target.
                        Utilities.FileCopy(envelope.OutputPaths[0], job.OutputPath, true);
                        status = global.Success;
                    }
                    catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                    {
                        // A target that cannot be written fails the conversion of that file.
                        LastStatus = JobStatus.ConversionFailed;
                        status = global.Failed;
                    }
                }
                else if (envelope.Status == JobStatus.InvalidPassword)
                {
                    // Kept for PromptForPasswords; meanwhile the row shows the password status.
                    failedPasswords.Add(job);
                    status = global.Password;
                }
                else
                {
                    status = global.Failed;
                }
                // The row is null in single mode when the list was empty, so no status is written
                // then.
                if (job.Item != null)
                    job.Item.SubItems[1].Text = status;
                // Each envelope is disposed once its result has been read.
                envelope.Dispose();
            }
            return failedPasswords.Count == 0;
        }

        /// <summary>
        /// Asks for the password of each source that failed; those that already converted are
        /// not run again.
        /// </summary>
        public DialogResult PromptForPasswords()
        {
            // Jobs that converted, or failed for other reasons, are dropped, so the next
            // ProcessJobs run retries only the password failures.
            jobs.RemoveAll(job => !failedPasswords.Contains(job));
            foreach (JobInformation job in failedPasswords)
            {
                // The prompt shows the row's text, or the source file name when there is no row.
                string name = job.Item != null ? job.Item.Text : Path.GetFileName(job.SourcePath);
                using (PasswordForm form = new PasswordForm(name))
                {
                    // Cancelling any prompt stops at once; passwords already entered stay on their
                    // jobs.
                    if (form.ShowDialog(owner) != DialogResult.OK)
                        return DialogResult.Cancel;
                    job.KnownPassword = form.Password;
                    if (job.Item != null)
                        ((FileListData)job.Item.Tag).Password = form.Password;
                }
            }
            return DialogResult.OK;
        }

        /// <summary>
        /// Opens the converted documents in Word when that option is on and Word is there.
        /// </summary>
        public void OfferLaunch()
        {
            // Nothing opens when the option is off, no Word path is known, or the program was
            // called from Office.
            if (!OptionsStorage.Current.LaunchAssociated || string.IsNullOrEmpty(SolidEnvironment.Word) || owner.OfficeCalledType != OfficeCalledType.None)
                return;
            foreach (JobInformation job in jobs)
            {
                if (File.Exists(job.OutputPath))
                    Process.Start(SolidEnvironment.Word, "\"" + job.OutputPath + "\"");
            }
        }
    }
}
