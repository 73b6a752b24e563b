using System;
using System.Windows.Forms;
using System.Resources;

using System.Drawing.Imaging;

using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;

using SolidFramework;
using SolidFramework.Forms;
using SolidFramework.Plumbing;
using BelsaTra.App;

namespace BelsaTra.Program                               
{
	public partial class MainForm : RibbonForm
	{
		/// <summary>
		/// Read-only access to the designer-created viewer; callers can use it but cannot replace
		/// it.
		/// </summary>
		public PdfViewer PdfViewer
		{
			get { return pdfViewer1; }
		}

		public Thumbnails ThumbnailsView
		{
			get { return thumbnailsView; }
		}

		/// <summary>
		/// Auto-properties start at false and 0 until something sets them.
		/// </summary>
		public  bool ThumbnailsOnly
		{
			get;
			set;
		}

		public int ThumbnailSize
		{
			get;
			set;
		}

		/// <summary>
		/// Creates the capabilities object and the recent-files manager, then gives each surrogate
		/// button a fixed Name and its Click handler.
		/// </summary>
		private void PreInitialize()
		{
			PushUIUpdate();

			capabilities = new Capabilities();
			SolidApplication application = capabilities.SolidApplication;

			SolidFramework.LicenseCollection.Instance.Allows(LicensePermissions.DocumentNew);

			mruManager = new MRUManager();

			// Handlers are attached with +=, so running this method a second time would add each
			// handler again and one click would run it twice.
			this.surrogateHelpButton.Name = "ButtonHelp";
			this.surrogateHelpButton.Click += new System.EventHandler(this.surrogateHelpButton_Click);

			this.surrogateConvertOptionsLauncherButton.Name = "ButtonConvertOptionsLauncher";
			this.surrogateConvertOptionsLauncherButton.Click += new System.EventHandler(this.surrogateConvertOptionsLauncherButton_Click);

			this.surrogateConvertToWordOptionsLauncherButton.Name = "ButtonConvertToWordOptionsLauncher";
			this.surrogateConvertToWordOptionsLauncherButton.Click += new System.EventHandler(this.surrogateConvertToWordOptionsLauncherButton_Click);

			this.surrogateScanToPDFOptionsLauncherButton.Name = "ButtonScanToPDFOptionsLauncher";
			this.surrogateScanToPDFOptionsLauncherButton.Click += new System.EventHandler(this.surrogateScanToPDFOptionsLauncherButton_Click);

			this.surrogateScanToWordOptionsLauncherButton.Name = "ButtonScanToWordOptionsLauncher";
			this.surrogateScanToWordOptionsLauncherButton.Click += new System.EventHandler(this.surrogateScanToWordOptionsLauncherButton_Click);

		}
	}
}
