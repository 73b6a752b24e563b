using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.IO;
using System.Resources;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

using Plumbing = SolidFramework.Plumbing;
using Model = SolidFramework.Model;
using SolidFramework.Plumbing;
using SolidFramework.Forms;
using SolidFramework.Services;
using SolidFramework.Converters;
using SolidFramework.Converters.Plumbing;

using BelsaTra.App.Options;

using Syncfusion.Windows.Forms.Tools;
using Syncfusion.Windows.Forms;

using Microsoft.Win32;
using System.Runtime.InteropServices.ComTypes;

namespace BelsaTra.Program
{
	public partial class MainForm : RibbonForm
	{
		private void DoCopyToClipBoard(bool copyPages)
		{
			Logging.Instance.WriteLine("Entering DoCopyToClipBoard");

			bool pagesUsed = PdfViewer.Model.HasSelectedScannedPages();

			string filename = Utilities.CreateUniqueTempFileName(".pdf");

			// Do a save a temp file
			if (!pdfViewer1.Modified)
			{
				try
				{
					// Just save a temp copy silently if there were no modifications
					Utilities.FileCopy(this.PdfViewer.Model.OriginalPath, filename, true);
				}
				catch (FileNotFoundException)
				{
					string msg = string.Format(global.FileNotFound, pdfViewer1.Model.OriginalPath);

					var msgbox = new SolidMessageBox(this);
					msgbox.Content = msg;
					msgbox.Text = app.ProductName;
					msgbox.Buttons = MessageBoxButtons.OK;
					msgbox.MessageIcon = MessageBoxIcon.Hand;
					msgbox.Execute();
					return;
				}
			}
			else
			{
				// We need to save the currently displayed contents in a new file but we shouldn't override the changes done in the currently opened file.
				pdfViewer1.Model.Save(filename, false, true, true);

				FileInfo file = new FileInfo(filename);
				// The saved copy may carry attributes such as read-only, and these would block the
				// later overwrite by the OCR output and the final delete.
				file.Attributes = FileAttributes.Normal;
			}

			Logging.Instance.WriteLine("After Save Copy: " + Path.GetFileName(filename));

			// Get the owner password
			string password = this.pdfViewer1.Model.ReadOnlyInfo.OpenPassword;
			bool needOwnerPassword = GetNeedOwnerForConversion(true);
			if (needOwnerPassword)
			{
				// if file needs an owner to convert
				ListViewItem item = pdfViewer1.FileList.Items[pdfViewer1.GetCurrentFile()];
				FileListData data = item.Tag as FileListData;

				string ownerpwd = data.Password;
				if (VerifyOwnerPassword(this.PdfViewer.Model.OriginalPath, ref ownerpwd) == DialogResult.Cancel)
				{
					// user canceled entering owner password, remove temp file and exit
					File.Delete(filename);
					return;
				}
				password = ownerpwd;
			}

			// Handle what was selected
			SolidFramework.PageRange pageRange   = null; // The selected pages
			SelectedAreas areas = null; // The selected areas

			if (!pagesUsed)
			{
				// This is a document with computed text that is searchable
				// We will always use it as is without the need for temp files
				// If the user is copying pages then we will just grab the page ranges
				// from what the user selected. Otherwise we are copying text using areas.
				if (copyPages)
				{
					pageRange = this.pdfViewer1.Model.SelectedPageRange;
				}
				else
				{
					areas = ConvertToSelectedAreas(this.pdfViewer1.Model.PageSelections);
				}
			}
			else
			{
				// This is a document with scanned or electronic unrecognised pages

				// Create a temp file for the selected area so the user can the OCR only the pages coped if they ask for it
				Model.Pdf.Pages.PagesModel pdfDoc = new Model.Pdf.Pages.PagesModel();
				pdfDoc.OpenPDF(filename, password);

				// Copy the pages first so we can copy them to the temp file
				if (copyPages)
				{
					PagesArray sel = new PagesArray();
					foreach (int pageIndex in this.pdfViewer1.Model.Selection)
						sel.Add(pageIndex);

					pdfDoc.Selection = sel;
				}
				else
				{
					areas = ConvertToSelectedAreas(this.pdfViewer1.Model.PageSelections);

					// Translate the pagenumbers in the selectedareas given as we will just copy a subset and we need to save the right indexes
					Dictionary<int, int> subsetIndexByPage = new Dictionary<int, int>();
					List<SelectedArea> remapped = new List<SelectedArea>();
					int nextSubsetIndex = 0;
					foreach (Model.Pdf.Pages.PageSelection sel in this.pdfViewer1.Model.PageSelections)
					{
						if (!subsetIndexByPage.ContainsKey(sel.Page.CurrentIndex))
						{
							subsetIndexByPage[sel.Page.CurrentIndex] = nextSubsetIndex;
							nextSubsetIndex++;
						}

						// make sure the page is already selected
						if (!pdfDoc.Selection.Contains(sel.Page.CurrentIndex))
						{
							PagesArray selection = pdfDoc.Selection;
							selection.Add(sel.Page.CurrentIndex);
							pdfDoc.Selection = selection;
						}

						// Correct the source index as we will OCR only what was selected; an area
						// already corrected is not matched again.
						foreach (SelectedArea area in areas)
						{
							// area.Page is 1-based, while CurrentIndex is 0-based.
							if (area.Page == sel.Page.CurrentIndex + 1 && !remapped.Contains(area))
							{
								area.Page = subsetIndexByPage[sel.Page.CurrentIndex] + 1;
								remapped.Add(area);
							}
						}
					}
				}

				Logging.Instance.WriteLine("Before Save: " + Path.GetFileName(filename));
				pdfDoc.Save(filename, true, false, true);
				pdfDoc.Close();
			}

			Logging.Instance.WriteLine("After Save Selection");

			Bitmap image = null;
			JobProcessor conversionProcessor = new JobProcessor(); // manages additional load
			JobProcessor ocrProcessor = new JobProcessor(); // manages OCR
			ToFullOcrPdfJobEnvelope pdfocr = new ToFullOcrPdfJobEnvelope();
			PdfToTextJobEnvelope pdftext = new PdfToTextJobEnvelope();
			PdfToImagesJobEnvelope pdfimages = new PdfToImagesJobEnvelope();
			PdfToDataJobEnvelope pdfcsv = new PdfToDataJobEnvelope();
			PdfToHtmlJobEnvelope pdfhtml = new PdfToHtmlJobEnvelope();
			PdfToWordJobEnvelope pdfword = new PdfToWordJobEnvelope();
			pdfocr.Password = pdftext.Password = pdfimages.Password = pdfcsv.Password = pdfhtml.Password = pdfword.Password = password;
			try
			{
				bool textCreated = false; // Whether text got created
				bool imageCreated = false; // Whether the image got created

				// The output files are read after the progress dialog closes, so the jobs must not
				// remove them when they finish.
				ocrProcessor.KeepJobs = true; // Allows for reading the output files, we delete them manually, once done
				conversionProcessor.KeepJobs = true; // Allows for reading the output files, we delete them manually, once done

				ocrProcessor.WorkerCount = 1; // For simple conversions one machine / one thread is enough

				// First OCR if they are selections, the OCR engine we use in the Task worker does not the selections so sends full pages for OCR
				// So we need to OCR and update the output temp files first
				if (pagesUsed)
				{
					pdfocr.SourcePath = filename;
					pdfocr.OcrLanguage = OptionsStorage.Current.OcrLanguageID;
					pdfocr.OcrEngine = OptionsStorage.Current.RecoveryEngine;
					ocrProcessor.SubmitJob(pdfocr);

					ProgressForm progress = new ProgressForm();
					progress.DockControl = this.dockControl;

					progress.SetProgressByMultipleJobs(ocrProcessor);
					progress.ShowDialog(this);
					if (progress.Cancelled)
					{
						return;
					}

					Logging.Instance.WriteLine("After OCR");

					// Check for OCR issues like Abby not installed, Abby and Google activated without a valid activation key
					if (pdfocr.Status == JobStatus.Completed)
					{
						// copy the temp OCR pdf to our temp PDF file so we can get the text with the right line length
						Utilities.FileCopy(pdfocr.OutputPaths[0], filename, true);
					}

					Logging.Instance.WriteLine("After Copy");
				}

				// Configure the conversions we will run with the temp data we already have
				pdftext.GraphicsAsImages = OptionsStorage.Current.VectorsAsImages;

				pdftext.SelectedAreas = areas;
				pdftext.PageRange = pageRange;

				pdftext.AutoRotate = OptionsStorage.Current.AutoRotate;
				pdftext.KeepBackgroundColorText = OptionsStorage.Current.KeepBackgroundColorText;
				pdftext.KeepInvisibleText = OptionsStorage.Current.KeepInvisibleText;
				// The source is either already searchable or was just recognised, so no later
				// conversion runs OCR again.
				pdftext.OcrMode = TextRecovery.Disabled; // Never OCR again

				pdftext.NseMode = OptionsStorage.Current.TextRecoveryNSE;

				pdftext.Encoding = Encoding.UTF8;
				pdftext.LineLength = OptionsStorage.Current.TextLineLength;
				pdftext.LineTerminator = OptionsStorage.Current.TextTerminator;

				pdftext.SourcePath = filename;
				conversionProcessor.SubmitJob(pdftext);

                // The picture is rendered only when there is exactly one area or exactly one
                // selected page. In every other case imageCreated is preset so the RTF step can
                // still run.
                bool areaIsSingle = !copyPages && areas.Count == 1;
                areaIsSingle |= copyPages && this.pdfViewer1.Model.Selection.Count == 1;

				// Configure the conversions we will run with the temp data we already have
				if (areaIsSingle)
				{
					pdfimages.SourcePath = filename;
					pdfimages.PageRange = pageRange;

                    // Correct page range for single pages
                    if (!copyPages && areas.Count == 1)
                    {
                        // For a single area, only that area's page is rendered. On scanned input
                        // this page number has already been remapped to the saved subset.
                        pdfimages.PageRange = SolidFramework.PageRange.Parse(areas[0].Page.ToString());
                    }

                    pdfimages.ConversionType = ImageConversionType.SelectedAreas;
					pdfimages.OutputType = ImageDocumentType.Png;
					pdfimages.PageDPI = 300;

					conversionProcessor.SubmitJob(pdfimages);
				}
				else
				{
					imageCreated = true; // skip placement of image task
				}

				if (capabilities.PDFtoExcel)
				{
					pdfcsv.SelectedAreas = areas;
					pdfcsv.PageRange = pageRange;

					pdfcsv.SourcePath = filename;
					pdfcsv.Encoding = Encoding.UTF8;
					pdfcsv.LineTerminator = LineTerminator.Windows;
					pdfcsv.Delimiter = DelimiterOptions.Comma;
					pdfcsv.OcrMode = TextRecovery.Disabled; // Never OCR again
					pdfcsv.NseMode = OptionsStorage.Current.TextRecoveryNSE;

					conversionProcessor.SubmitJob(pdfcsv);
				}

				// Copy to the Clipboard a formated Html if it does not have images
				if (!copyPages && capabilities.PDFtoWord)
				{
					pdfhtml.SourcePath = filename;

					pdfhtml.SelectedAreas = areas;
					pdfhtml.PageRange = pageRange;

					pdfhtml.HtmlNavigation = HtmlNavigation.FullWithMapAndSections;
					pdfhtml.Images = HtmlImages.None;
					pdfhtml.OcrMode = TextRecovery.Disabled; // Never OCR again
					pdfhtml.NseMode = OptionsStorage.Current.TextRecoveryNSE;

					conversionProcessor.SubmitJob(pdfhtml);
				}

				if (capabilities.PDFtoWord)
				{
					pdfword.SourcePath = filename;
					pdfword.SelectedAreas = areas; // set selections if supported
					pdfword.PageRange = pageRange; // set page range / selection
					pdfword.OutputType = WordDocumentType.RichTextFormat;
					pdfword.ReconstructionMode = ReconstructionMode.AsPageAndUsePageAndAreaDimensions;
					pdfword.GraphicsAsImages = false;
					pdfword.OcrMode = TextRecovery.Disabled; // Never OCR again
					pdfword.NseMode = OptionsStorage.Current.TextRecoveryNSE;
					pdfword.AutoRotate = OptionsStorage.Current.AutoRotate;
					pdfword.KeepBackgroundColorText = OptionsStorage.Current.KeepBackgroundColorText;
					pdfword.KeepInvisibleText = OptionsStorage.Current.KeepInvisibleText;
					pdfword.HeaderAndFooterMode = HeaderAndFooterMode.Embed;
					pdfword.DetectLists = OptionsStorage.Current.DetectLists;
					pdfword.DetectTables = OptionsStorage.Current.DetectTables;

					pdfword.MarkupAnnotConversionType = OptionsStorage.Current.Annotations ? MarkupAnnotConversionType.Text : MarkupAnnotConversionType.Never;
					conversionProcessor.SubmitJob(pdfword);
				}

				ProgressForm progressTempFile = new ProgressForm();
				progressTempFile.DockControl = this.dockControl;

				progressTempFile.SetProgressByMultipleJobs(conversionProcessor);
				progressTempFile.ShowDialog(this);

				if (!progressTempFile.Cancelled)
				{
					Logging.Instance.WriteLine("After Conversions");

					// We have all the temp objects created, now we have to copy them to the clipboard
					if (OpenClipboard(this.Handle))
					{
						// Clear the current clipboard
						EmptyClipboard();

						if (copyPages)
						{
							// Copy the PDF objects as is, only if the copy paages
							this.pdfViewer1.Model.ToClipboard("Copy");
						}

						Logging.Instance.WriteLine("After Copy Private");

						if (pdftext.Status == JobStatus.Completed)
						{
							// Read the saved output file and send it to the clipboard
							string text = File.ReadAllText(pdftext.OutputPaths[0], Encoding.UTF8);

						    text = text.Trim();

							if (text.Length > 0)
							{
								// The CSV and HTML formats are placed only when plain text was
								// produced, so an empty extraction does not leave those formats on
								// the clipboard.
								textCreated = true; // Sets flag so that other conversions can proceed

								// Room for one UTF-16 code unit per char plus a two-byte
								// terminator, e.g. "Hi" becomes 6 bytes: 48 00 69 00 00 00.
								// CF_UNICODETEXT expects little-endian UTF-16 ending in a null
								// character.
								byte[] encodedText = new byte[(text.Length + 1) * 2]; // Sets the char width as two bytes as unicode is used and some room for a null character
								int idx = 0;
								foreach (char c in text)
								{
									// Each char is split into its low byte first and then its high
									// byte, giving little-endian order. Surrogate pairs pass
									// through unchanged as two separate units.
									encodedText[idx] = (byte)(c & 0xff); // low order word
									encodedText[idx + 1] = (byte)((c & 0xff00) >> 8); // high order word
									idx += 2;
								}
								// final null character
								encodedText[idx] = 0;
								encodedText[idx + 1] = 0;

								const uint cf_unicodetext = 13; // http://msdn.microsoft.com/en-us/library/ms649013.aspx

								uint size = (uint)encodedText.Length;
								IntPtr data = GlobalAlloc(GlobalMemoryFlags.GMEM_DDESHARE, size);
								IntPtr block = GlobalLock(data);
								System.Runtime.InteropServices.Marshal.Copy(encodedText, 0, block, encodedText.Length);
								GlobalUnlock(data);

								SetClipboardData(cf_unicodetext, data);
							}
						}

						Logging.Instance.WriteLine("After Copy Text");

						// Copy to the clipboard the selected image
						if (pdfimages.Status == JobStatus.Completed)
						{
							string bitmapName = pdfimages.OutputPaths[0];

							if (copyPages)
							{
								image = Image.FromFile(bitmapName) as Bitmap;
							}
							else
							{
								// This is the tricky part since the image is created as it displays in the viewer.
								// We need to rotate, flip and take a pice of the image for the SelectedAreas we copy
								// We expect a single page to be copied here always! See the code above.
								// So we use the page / size information of that single page to make the conversion

								// Get the SelectedArea
								SelectedArea theArea = areas[0];

								// Get the page
								SolidFramework.Model.Pdf.Pages.PageSelection pageSelection = this.pdfViewer1.Model.PageSelections[0] as SolidFramework.Model.Pdf.Pages.PageSelection;
								var page = pageSelection.Page;
								var pdfPage = page as Model.Pdf.Pages.PdfPageHolder;

								int angle = page.ViewRotate;

								if (pdfPage != null)
								{
									// We need to "normalize" the coordinate system the way the converter expects it
									// Also take into account manual and original rotations
									theArea = new SelectedArea(theArea.Page, theArea.Location.X - (int)pdfPage.PdfVisibleBox.X, theArea.Location.Y - (int)pdfPage.PdfVisibleBox.Y, theArea.Width, theArea.Height);
									// The original PDF page rotation is added to the viewer
									// rotation, so the switch below sees the combined angle. For
									// example, a view rotation of 90 on a page stored at 270 gives
									// 360.
									angle += pdfPage.OriginalPdfPageRotation;

									// Keep the angle between -360 and 360
									while (angle > 360) angle -= 360;
									while (angle < -360) angle += 360;
								}

								// This is the image that was created
								Image renderedImage = Image.FromFile(bitmapName);

								// Pixels per page unit
								var pixelsPerUnit = renderedImage.Width / page.Width;

								// Page Rotation, Manual rotation, Selections rotation

								// As we are doing and internal copy we disregard the mirror result so we first
								// calculate the selection in the space the image was created in
								int left = (int)(theArea.Location.X * pixelsPerUnit);
								int top = (int)(theArea.Location.Y * pixelsPerUnit);
								int width = (int)(theArea.Width * pixelsPerUnit);
								int height = (int)(theArea.Height * pixelsPerUnit);

								switch (angle)
								{
									case -180:
									case 180:
										{
											// The point is moved to the image centre, turned by a
											// half turn, and moved back. This mirrors the
											// selection within the rendered image.
											Matrix matrix = new Matrix(1, 0, 0, 1, -renderedImage.Width / 2, -renderedImage.Height / 2);
											matrix.Multiply(new Matrix(-1, 0, 0, -1, 0, 0), MatrixOrder.Append);
											matrix.Multiply(new Matrix(1, 0, 0, 1, renderedImage.Width / 2, renderedImage.Height / 2), MatrixOrder.Append);

											Point[] points = new Point[] { new Point(left, top), new Point(left + width, top + height) };
											matrix.TransformPoints(points);

											left = Math.Min(points[0].X, points[1].X);
											top = Math.Min(points[0].Y, points[1].Y);
											width = Math.Abs(points[0].X - points[1].X);
											height = Math.Abs(points[0].Y - points[1].Y);

											// The selection's y is measured from the bottom of the
											// page, while bitmap rows start at the top, so top is
											// flipped against the image height.
											top = renderedImage.Height - (top + height);
										}
										break;

									case 90:
										{
											// For a quarter turn the centring uses height/width
											// swapped on the way in and width/height on the way
											// out, because the rendered image is already rotated
											// relative to the page.
											Matrix matrix = new Matrix(1, 0, 0, 1, -renderedImage.Height / 2, -renderedImage.Width / 2);
											matrix.Multiply(new Matrix(0, -1, 1, 0, 0, 0), MatrixOrder.Append);
											matrix.Multiply(new Matrix(1, 0, 0, 1, renderedImage.Width / 2, renderedImage.Height / 2), MatrixOrder.Append);

											Point[] points = new Point[] { new Point(left, top), new Point(left + width, top + height) };
											matrix.TransformPoints(points);

											left = Math.Min(points[0].X, points[1].X);
											top = Math.Min(points[0].Y, points[1].Y);
											width = Math.Abs(points[0].X - points[1].X);
											height = Math.Abs(points[0].Y - points[1].Y);

											top = renderedImage.Height - (top + height); // adjust top
										}
										break;

									case -90:
									case 270:
										{
											Matrix matrix = new Matrix(1, 0, 0, 1, -renderedImage.Height / 2, -renderedImage.Width / 2);
											matrix.Multiply(new Matrix(0, 1, -1, 0, 0, 0), MatrixOrder.Append);
											matrix.Multiply(new Matrix(1, 0, 0, 1, renderedImage.Width / 2, renderedImage.Height / 2), MatrixOrder.Append);

											Point[] points = new Point[] { new Point(left, top), new Point(left + width, top + height) };
											matrix.TransformPoints(points);

											left = Math.Min(points[0].X, points[1].X);
											top = Math.Min(points[0].Y, points[1].Y);
											width = Math.Abs(points[0].X - points[1].X);
											height = Math.Abs(points[0].Y - points[1].Y);

											top = renderedImage.Height - (top + height); // adjust top
										}
										break;

									default:
										// With no rotation, only the bottom-up y needs flipping
										// into the top-down rows of the bitmap.
										top = renderedImage.Height - (top + height); // adjust top
										break;
								}

								// Now Cut out the rectangle from the original image and copy it to a temp one
								var rect = new Rectangle(left, top, width, height);
								var destRect = new Rectangle(0, 0, width, height);

								// Cut out the image
								image = new Bitmap(width, height);

								Graphics g = Graphics.FromImage(image);
								g.DrawImage(renderedImage, destRect, rect, GraphicsUnit.Pixel);

								// Clean
								renderedImage.Dispose();
								g.Dispose();
							}

							using (Graphics graphics = CreateGraphics())
							{
								IntPtr screenDC = graphics.GetHdc();
								IntPtr memoryDC = CreateCompatibleDC(screenDC);
								IntPtr clipboardBitmap = CreateCompatibleBitmap(screenDC, image.Width, image.Height);
								SelectObject(memoryDC, clipboardBitmap);

								using (Graphics bitmapGraphics = Graphics.FromImage(image))
								{
									IntPtr bmpDC = bitmapGraphics.GetHdc();
									IntPtr imageBitmap = image.GetHbitmap();

									SelectObject(bmpDC, imageBitmap);

									BitBlt(memoryDC, 0, 0, image.Width, image.Height, bmpDC, 0, 0, TernaryRasterOperations.SRCCOPY);
									DeleteObject(imageBitmap);

									const uint cf_bitmap = 2;

									// On success the clipboard owns the bitmap handle. The bitmap
									// was filled from the image through BitBlt into a
									// screen-compatible DC.
									SetClipboardData(cf_bitmap, clipboardBitmap);

									bitmapGraphics.ReleaseHdc(bmpDC);
								}

								graphics.ReleaseHdc();
								DeleteDC(memoryDC);
							}
						}

						Logging.Instance.WriteLine("After Copy Image");

						// Copy the CSV to the clipboard so we can paste it in other applications such as Word
						if (textCreated && pdfcsv.Status == JobStatus.Completed && pdfcsv.OutputPaths.Count >= 1)
						{
							string csv = string.Empty;
							// Each CSV output file, presumably one per table, is joined to the
							// next with a blank line.
							foreach (string csvPath in pdfcsv.OutputPaths)
							{
								if (csv.Length > 0)
								{
									csv += Environment.NewLine;
									csv += Environment.NewLine;
								}

								csv += File.ReadAllText(csvPath, Encoding.UTF8);
							}

							if (csv.Length > 0)
							{
								// This seems to be needed so Word, GSheet pick the CSV up too
								// No need for byte order mark
								var bytes = Encoding.UTF8.GetBytes(csv);

								if (bytes.Length > 0)
								{
									var format = RegisterClipboardFormatA("Csv");

									var size = (uint)bytes.Length;
									IntPtr data = GlobalAlloc(GlobalMemoryFlags.GMEM_DDESHARE, size);
									IntPtr block = GlobalLock(data);
									System.Runtime.InteropServices.Marshal.Copy(bytes, 0, block, bytes.Length);
									GlobalUnlock(data);

									SetClipboardData(format, data);
								}
							}
						}

						Logging.Instance.WriteLine("After Copy CSV");

						// Try to Paste the HTML.
						if (textCreated && pdfhtml.Status == JobStatus.Completed)
						{
							string htmlFilename = pdfhtml.OutputPaths[0];
							string text = File.ReadAllText(htmlFilename, Encoding.UTF8);
							text = text.Trim();

							// We need images, they are copied to a temp sub-folder named after the file and the html points to them
							string imagesTempFolder = Utilities.GetWorkerTempFolder(Process.GetCurrentProcess().Id);
							string filenameWithoutExtension = Path.GetFileNameWithoutExtension(htmlFilename);

							// Where the images are going to be temporary located
							imagesTempFolder = Path.Combine(imagesTempFolder, "htmlimages");
							imagesTempFolder = Path.Combine(imagesTempFolder, filenameWithoutExtension);

							// Try to find the path
							string parentFolder = Path.GetDirectoryName(htmlFilename);
							parentFolder = Path.Combine(parentFolder, filenameWithoutExtension);

							if (Directory.Exists(parentFolder))
							{
								Directory.CreateDirectory(imagesTempFolder);
								foreach (string file in Directory.GetFiles(parentFolder, "*.*", SearchOption.TopDirectoryOnly))
								{
									string fileTempName = Path.Combine(imagesTempFolder, Path.GetFileName(file));
									File.Copy(file, fileTempName, true);
								}

								imagesTempFolder = imagesTempFolder.Replace("\\", "/");

								// GDocs expects html file:/// so we have to change from this
								// <img width="428" height="282" alt="image" src="imag293c2f23573448e19f0f37a02528712b_0-0-300-300.jpg"
								// TO THIS
								// <img width="428" height="282" alt="image" src="file:///htmltempappstate/XXXXXXX_0-0-300-300.jpg"
								text = text.Replace("alt=\"image\" src=\"" + filenameWithoutExtension, "alt=\"image\" src=\"file:///" + imagesTempFolder);
							}

							if (text.Length > 0)
							{
								// The clipboard offsets are byte offsets, so the body is searched in the UTF-8 bytes
								string lowerText = text.ToLowerInvariant();
								byte[] lowerBytes = Encoding.UTF8.GetBytes(lowerText);
								int bodyStart = 0;
								int bodyEnd = 0;
								// The last match wins, so if a tag appears more than once, the
								// final occurrence sets the offset. If no tag is found, the
								// fragment offsets fall back to the header length.
								for (int i = 0; i < lowerBytes.Length; i++)
								{
									// <body>
									if (lowerBytes[i] == '<' && lowerBytes[i + 1] == 'b' && lowerBytes[i + 2] == 'o' && lowerBytes[i + 3] == 'd' && lowerBytes[i + 4] == 'y' && lowerBytes[i + 5] == '>')
									{
										bodyStart = i;
									}

									// </body>
									if (lowerBytes[i] == '<' && lowerBytes[i + 1] == '/' && lowerBytes[i + 2] == 'b' && lowerBytes[i + 3] == 'o' && lowerBytes[i + 4] == 'd' && lowerBytes[i + 5] == 'y' && lowerBytes[i + 6] == '>')
									{
										// Adding 6 points at the closing '>' of "</body>", not the
										// byte after it.
										bodyEnd = i + 6;
									}
								}

								// The header written below has five line breaks (105 characters on Windows)
								int headerLength = 95 + 5 * Environment.NewLine.Length;
								int startHtml = headerLength;
								// This uses the byte length of the lowercased text. It equals the
								// length of the bytes written below while lowercasing leaves the
								// UTF-8 length unchanged, which is why the invariant culture is used
								// (a Turkish capital I would lowercase to a two-byte letter).
								int endHtml = headerLength + lowerBytes.Length;
								int startFragment = bodyStart + headerLength;
								int endFragment = bodyEnd + headerLength;

								string prolog = "Version:0.9" + Environment.NewLine
									+ "StartHTML:" + startHtml.ToString("D10") + Environment.NewLine
									+ "EndHTML:" + endHtml.ToString("D10") + Environment.NewLine
									+ "StartFragment:" + startFragment.ToString("D10") + Environment.NewLine
									+ "EndFragment:" + endFragment.ToString("D10") + Environment.NewLine;

								text = prolog + text;

								const string cf_html = "HTML Format";

								var bytes = Encoding.UTF8.GetBytes(text);
								var format = RegisterClipboardFormatA(cf_html);

								var size = (uint)bytes.Length;
								IntPtr data = GlobalAlloc(GlobalMemoryFlags.GMEM_DDESHARE, size);
								IntPtr block = GlobalLock(data);
								System.Runtime.InteropServices.Marshal.Copy(bytes, 0, block, bytes.Length);
								GlobalUnlock(data);

								SetClipboardData(format, data);
							}
						}

						Logging.Instance.WriteLine("After Copy HTML");

						// Conversions done, now lets copy to the clipboard
						if (textCreated || imageCreated)
						{
							if (pdfword.Status == JobStatus.Completed)
							{
								string text = File.ReadAllText(pdfword.OutputPaths[0], Encoding.UTF8).Trim();

								if (text.Length > 0)
								{
									// The RTF output is passed on as the bytes read from the file,
									// re-encoded as UTF-8 without a byte order mark.
									var bytes = Encoding.UTF8.GetBytes(text);

									var format = RegisterClipboardFormatA("Rich Text Format");

									var size = (uint)bytes.Length;
									IntPtr data = GlobalAlloc(GlobalMemoryFlags.GMEM_DDESHARE, size);
									IntPtr block = GlobalLock(data);
									System.Runtime.InteropServices.Marshal.Copy(bytes, 0, block, bytes.Length);
									GlobalUnlock(data);

									SetClipboardData(format, data);
								}
							}
						}

						Logging.Instance.WriteLine("After Copy RTF");
					}
				}
			}
			finally
			{
				// Close clipboard so other applications can use it
				CloseClipboard();

				if (image != null)
				{
					image.Dispose();
				}

				pdfocr.Dispose();
				pdftext.Dispose();
				pdfimages.Dispose();
				pdfcsv.Dispose();
				pdfhtml.Dispose();
				pdfword.Dispose();

				ocrProcessor.Close();
				conversionProcessor.Close();

				Logging.Instance.WriteLine("After Close");

				// Delete the temp extraction filename
				Utilities.FileDelete(filename);

				Logging.Instance.WriteLine("After Delete");
			}
		}

	}
}
