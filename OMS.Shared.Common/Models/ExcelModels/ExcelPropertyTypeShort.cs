/*
 * Pairs a spreadsheet header with its target property name, which is also its string form.
 */
namespace OMS.Shared.Common.Models.ExcelModels
{
	public class ExcelPropertyTypeShort
	{
		public ExcelPropertyTypeShort(string headerName, string propertyName)
		{
			this.HeaderName = headerName;
			this.PropertyName = propertyName;
		}

		public string HeaderName { get; }

		public string PropertyName { get; }

		public override string ToString() => this.PropertyName;
	}
}
