/*
 * Spreadsheet check options: an optional row cap, plus a locked-file check that is on by default.
 */
namespace OMS.Shared.Common.Models.ExcelModels
{
	public class ValidationExcelModel
	{
		public int? MaxCountRows { get; set; }

		public bool CheckLockedFile { get; set; } = true;

		public string LockedFileWarningMessage { get; set; }
	}
}
