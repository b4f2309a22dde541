/*
 * Describes a spreadsheet column by header, required, warning and group flags and a default value;
 * ToString gives the header.
 */
namespace OMS.Shared.Common.Models.ExcelModels
{
	public class BuildExcelPropertyModel
	{
		public string HeaderName { get; set; }
		public bool IsRequired { get; set; }
		public bool IsWarning { get; set; }
		public bool IsInGroup { get; set; }
		public object DefaultValue { get; set; }
		public override string ToString() => HeaderName;
	}
}
