using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Win32;
using OMS.Shared.Common.Models.QuickBooks;

namespace OMS.ViewModels.Reports.QbReports.QbCustomerReport
{
	public partial class QbCustomerTransactionReportListViewModel
	{
		/// <summary>
		/// Sends the selected rows to be synced again; rows without an Id or of unknown type are
		/// left out of the request.
		/// </summary>
		private async Task ReSync()
		{
			await _syncEntityManager.ReSync(Items.Where(x => x.Selected).Select(x => (ISyncEntityModel)x.Model).ToList());
		}

		/// <summary>
		/// Saves the server's Excel export of the report for the last applied Filter to a file the
		/// user picks. Nothing is requested when the dialog is cancelled.
		/// </summary>
		private async Task ExportExcel()
		{
			var saveDialog = new SaveFileDialog()
			{
				FileName = "QuickBooks Customer Transactions Report",
				DefaultExt = ".xlsx",
				Filter = "Excel files|*.xlsx"
			};

			if (saveDialog.ShowDialog() != true)
			{
				return;
			}

			// FileMode.Create overwrites an existing file at the chosen path.
			await using (var stream = await _reportService.BuildQbCustomerTransactionExcelReport(Filter))
			await using (var fs = new FileStream(saveDialog.FileName, FileMode.Create, FileAccess.Write))
			{
				await stream.CopyToAsync(fs);
			}
		}

		private void ShowLogExceptionDetailedPanel()
		{
			QbLogExceptionDetailedPanel.Show(SelectedModel.Model.Id);
		}
	}
}
