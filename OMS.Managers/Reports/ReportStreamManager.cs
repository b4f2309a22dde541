/*
 * Loads images from file storage into report data rows and builds the movement history report. The
 * FillStream overloads that take one row assign the loaded stream straight to that row. The list
 * overloads load each distinct file id once, in parallel, and then give every row its own
 * MemoryStream copy. Company logos use the medium image, while item, signature and proof of
 * delivery images use thumbnails. GenerateReport fills the row first, then prints or exports the
 * report.
 */
using System.IO;
using System;
using OMS.Core.Helpers;
using OMS.Models.Shared.Item.Filters;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.Movements;
using OMS.Reports.Movement;
using OMS.Remote.Services;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.Managers.Reports {
	public class ReportStreamManager {
		private readonly FileStorageService _fileStorageService;

		public ReportStreamManager(FileStorageService fileStorageService) {
			_fileStorageService = fileStorageService;
		}

		/// <summary>
		/// Builds the movement history report over the row, its logo loaded first. With print set
		/// it is printed; otherwise it is saved as a PDF or a workbook, as reportType says, in the
		/// temporary folder and opened.
		/// </summary>
		public async Task GenerateReport(MovementsHistoryDataSourceRow dataSource, ReportExportType reportType, bool print) {
			await FillStream(dataSource);
			var report = new MovementsHistoryReport {
				DataSource = new[] { dataSource }
			};

			if (print) {
				await report.PrintReportAsync();
				return;
			}

			var isPdf = reportType == ReportExportType.PDF;
			// The file name carries the local time to the second, and any report type other than
			// PDF gets the xlsx extension.
			var path = Path.Combine(Path.GetTempPath(), $"MovementsHistory_{DateTime.Now:yyyyMMdd_HHmmss}.{(isPdf ? "pdf" : "xlsx")}");
			if (isPdf) {
				report.ExportToPdf(path);
			}
			else {
				report.ExportToXlsx(path);
			}

			// Reached only when exporting, because the print path returns earlier.
			OMS.Utils.Helpers.FileHelperEx.OpenFile(path);
		}

		public async Task FillStream(ICompanyLogo row) {
			if (row.CompanyLogoFileId != null) {
				// Assigns the storage stream directly, with no copy or rewind; a null id leaves
				// the row unchanged.
				row.CompanyLogoStream = await _fileStorageService.LoadMedium(row.CompanyLogoFileId);
			}
		}

		public async Task FillStream(IList<ICompanyLogo> rows) {
			// Duplicates are dropped so that a logo shared by many rows is fetched once. For ids
			// 5, 5 and 7, only two loads run, both at the same time.
			var images = rows.Where(x => x.CompanyLogoFileId != null).Select(x => x.CompanyLogoFileId.Value).Distinct().ToList();
			var files = await Task.WhenAll(images.Select(FillStreamMediumPair));

			foreach (var companyImage in rows) {
				if (companyImage.CompanyLogoFileId != null) {
					// FirstOrDefault over key-value pairs gives a pair with Key 0 when nothing
					// matches, and the check below treats that as not found.
					var file = files.FirstOrDefault(x => x.Key == companyImage.CompanyLogoFileId);
					if (file.Key != 0) {
						// Each row gets a separate copy, so rows that share a file do not share a
						// stream position. The source is rewound first because the previous copy
						// left it at its end, and the copy is rewound so it reads from the start.
						// The loaded stream must support seeking.
						var newStream = new MemoryStream();
						file.Value.Seek(0, SeekOrigin.Begin);
						await file.Value.CopyToAsync(newStream);
						newStream.Seek(0, SeekOrigin.Begin);
						companyImage.CompanyLogoStream = newStream;
					}
				}
			}
		}

		public async Task FillStream(IItemImage row) {
			if (row.ItemImageFileId != null) {
				row.ImageStream = await _fileStorageService.LoadThumbnailImage(row.ItemImageFileId);
			}
		}

		public async Task FillStream(IList<IItemImage> rows) {
			// Uses the same load-once-then-copy scheme as the logo list, but loads thumbnails
			// through FillStreamPair.
			var itemImages = rows.Where(x => x.ItemImageFileId != null).Select(x => x.ItemImageFileId.Value).Distinct().ToList();
			var files = await Task.WhenAll(itemImages.Select(FillStreamPair));

			foreach (var itemImage in rows) {
				if (itemImage.ItemImageFileId != null) {
					var file = files.FirstOrDefault(x => x.Key == itemImage.ItemImageFileId);
					if (file.Key != 0) {
						var newStream = new MemoryStream();
						file.Value.Seek(0, SeekOrigin.Begin);
						await file.Value.CopyToAsync(newStream);
						newStream.Seek(0, SeekOrigin.Begin);
						itemImage.ImageStream = newStream;
					}
				}
			}
		}

		public async Task FillStream(IList<ISignatureImage> rows) {
			// Signatures are loaded as thumbnails too, one load for each distinct id.
			var itemImages = rows.Where(x => x.SignatureImageFileId != null).Select(x => x.SignatureImageFileId.Value).Distinct().ToList();
			var files = await Task.WhenAll(itemImages.Select(FillStreamPair));

			foreach (var itemImage in rows) {
				if (itemImage.SignatureImageFileId != null) {
					var file = files.FirstOrDefault(x => x.Key == itemImage.SignatureImageFileId);
					if (file.Key != 0) {
						var newStream = new MemoryStream();
						file.Value.Seek(0, SeekOrigin.Begin);
						await file.Value.CopyToAsync(newStream);
						newStream.Seek(0, SeekOrigin.Begin);
						itemImage.SignatureStream = newStream;
					}
				}
			}
		}

		public async Task FillStream(IList<IProofOfDeliveryImage> rows) {
			// Proof of delivery images follow the same scheme, also as thumbnails.
			var itemImages = rows.Where(x => x.ProofOfDeliveryImageFileId != null).Select(x => x.ProofOfDeliveryImageFileId.Value).Distinct().ToList();
			var files = await Task.WhenAll(itemImages.Select(FillStreamPair));

			foreach (var proofOfDeliveryImage in rows) {
				if (proofOfDeliveryImage.ProofOfDeliveryImageFileId != null) {
					var file = files.FirstOrDefault(x => x.Key == proofOfDeliveryImage.ProofOfDeliveryImageFileId);
					if (file.Key != 0) {
						var newStream = new MemoryStream();
						file.Value.Seek(0, SeekOrigin.Begin);
						await file.Value.CopyToAsync(newStream);
						newStream.Seek(0, SeekOrigin.Begin);
						proofOfDeliveryImage.ProofOfDeliveryStream = newStream;
					}
				}
			}
		}

		public async Task<Stream> FillStream(long imageFileId) {
			// Returns the storage stream itself, with no copy or rewind.
			return await _fileStorageService.LoadThumbnailImage(imageFileId);
		}

		public async Task<Stream> FillMediumStream(long imageFileId) {
			return await _fileStorageService.LoadMedium(imageFileId);
		}

		public async Task<KeyValuePair<long, Stream>> FillStreamPair(long imageFileId) {
			// Pairs the stream with its id so the list overloads can match results back to rows
			// after Task.WhenAll.
			var stream = await _fileStorageService.LoadThumbnailImage(imageFileId);
			return new KeyValuePair<long, Stream>(imageFileId, stream);
		}

		public async Task<KeyValuePair<long, Stream>> FillStreamMediumPair(long imageFileId) {
			var stream = await _fileStorageService.LoadMedium(imageFileId);
			return new KeyValuePair<long, Stream>(imageFileId, stream);
		}
	}
}
