/*
 * Turns customer-statement data into PDF files on disk and then opens the folder that holds them.
 * SaveStatementsReportAndOpenFolder builds the rows, fills the logo stream through
 * ReportStreamManager, and hands the rows to GetReportPathAfterSave. That method picks a folder
 * and writes either one PDF per row or one combined PDF. The other save method instead copies a
 * finished stream from the report service into a file the user names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevExpress.XtraReports.UI;
using Microsoft.Win32;
using OMS.Managers.Reports;
using OMS.Models.Shared.Customer;
using OMS.Reports.Client.Services;
using OMS.Reports.Customer.CustomersStatements;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.CustomerStatementsReport;
using OMS.Shared.Common.Helpers;
using OMS.Utils.Helpers;

namespace OMS.ViewModels.Managers.Print
{
	public class CustomerStatementsPrintManager
	{
		private readonly ReportDataSourceService _reportService;
		private readonly DialogHelper _dialogHelper;
		private readonly ReportStreamManager _reportStreamManager;

		public CustomerStatementsPrintManager(ReportDataSourceService reportService, DialogHelper dialogHelper, ReportStreamManager reportStreamManager)
		{
			_reportService = reportService;
			_dialogHelper = dialogHelper;
			_reportStreamManager = reportStreamManager;
		}

		public async Task SaveStatementsReportAndOpenFolder(CreateCustomerStatementModel model)
		{
			var dataSources = await _reportService.BuildCustomerStatementsDataSources(model);
			// Every row is cast to ICompanyLogo, so a row without that interface throws here. This
			// call runs before GetReportPathAfterSave renders any PDF.
			await _reportStreamManager.FillStream(dataSources.Select(x => (ICompanyLogo) x).ToList());

			string folderPath = await GetReportPathAfterSave(dataSources);
			// A cancelled folder dialog yields null, so no folder is opened.
			if (!string.IsNullOrWhiteSpace(folderPath))
			{
				_dialogHelper.OpenFolder(folderPath);
			}
		}

		public async Task SaveBulkStatementsReportAndOpenFolder(CreateCustomerStatementModel model)
		{
			var sfd = new Microsoft.Win32.SaveFileDialog()
			{
				FileName = $"Customer_Statement_{DateTime.Now:yyyy-MM-dd-hh_mm_ss}.pdf",
				Filter = "PDF|*.pdf"
			};

			if (sfd.ShowDialog() == true)
			{
				var customerStatementReport = await _reportService.CreateBulkCustomerStatementsReport(model);
				await using var fileStream = File.Create(sfd.FileName);
				// The stream is rewound so CopyToAsync copies it from the first byte rather than
				// from wherever the service left its position.
				customerStatementReport.Seek(0, SeekOrigin.Begin);
				await customerStatementReport.CopyToAsync(fileStream);
				_dialogHelper.OpenFolder(sfd.FileName, true);
			}
		}

		/// <summary>
		/// open shows the folder afterwards; bulk writes every statement into one PDF instead of one
		/// file per customer.
		/// </summary>
		public async Task<string> GetReportPathAfterSave(IList<CustomerStatementsDataSourceRow> dataSources, bool saveForOutlook = false, bool open = false, bool bulk = false)
		{
			string folderPath = null;

			// For Outlook no dialog is shown; the files go to the user's temp folder.
			if (!saveForOutlook)
			{
				using (var fbd = new FolderBrowserDialog())
				{
					DialogResult result = fbd.ShowDialog();
					if (result == DialogResult.OK)
					{
						folderPath = fbd.SelectedPath;	
					}
				}
			}
			else
			{
				folderPath = Path.GetTempPath();
			}

			// A cancelled dialog or empty path returns null before any file is written.
			if (string.IsNullOrWhiteSpace(folderPath)) return null;

			// Paths below are joined with a literal backslash, so a trailing one is dropped first:
			// "C:\" becomes "C:", giving "C:\name.pdf".
			folderPath = folderPath.TrimEnd('\\');
            var res = "";
			if (bulk)
			{
				var bulkFilePath = folderPath + @$"\Customer_Statement_{DateTime.Now:yyyy-MM-dd-hh_mm_ss}.pdf";
				var bulkReport = new CustomersStatementsReport()
				{
					DataSource = dataSources
				};

				var bulkStream = new MemoryStream();
				await bulkReport.ExportToPdfAsync(bulkStream);
				await using var bulkFileStream = File.Create(bulkFilePath);
				bulkStream.Seek(0, SeekOrigin.Begin);
				await bulkStream.CopyToAsync(bulkFileStream);
				res = bulkFilePath;
			}
			else
			foreach (var dataSource in dataSources)
			{
				string sanitizedCustomerName = PathSanitizer.SanitizeFilename(dataSource.CustomerName);
				string filename = $"{sanitizedCustomerName}-Customer-Statement-{DateTime.Now:yyyy-MM-dd-hh_mm_ss}.pdf";
				var filePath = folderPath + @$"\{filename}";
				// If the name is taken, a counter is appended and the timestamp re-read:
				// "X-Customer-Statement-stamp.pdf", then "...(1).pdf", then "...(2).pdf" until the
				// name is free.
				var i = 1;
				while (File.Exists(filePath))
				{
					filename = $"{sanitizedCustomerName}-Customer-Statement-{DateTime.Now:yyyy-MM-dd-hh_mm_ss}({i++}).pdf";
					filePath = folderPath + @$"\{filename}";
				}

				var customerStatementReport = new CustomersStatementsReport()
				{
					DataSource = new[] {dataSource}
				};

				var pdfStream = new MemoryStream();
				await customerStatementReport.ExportToPdfAsync(pdfStream);
				await using var fileStream = File.Create(filePath);
				pdfStream.Seek(0, SeekOrigin.Begin);
				await pdfStream.CopyToAsync(fileStream);
                // Only the last written path survives the loop; with saveForOutlook that single
                // path is what the caller gets back.
                res = filePath;
            }

			if (open)
			{
				_dialogHelper.OpenFolder(folderPath);
			}

			// A normal save returns the folder; an Outlook save returns the file path.
			return !saveForOutlook ? folderPath : res;
		}
	}
}
