namespace OMS.Shared.Common.Models.ExcelModels
{
	public class ParseExcelResultModel<T>
		where T : class
	{
		public IList<ExcelPropertyType> ExcelPropertyTypes { get; set; }

		/// <summary>
		/// Lists required columns; throws if ExcelPropertyTypes is null.
		/// </summary>
		public IList<ExcelPropertyTypeShort> GetRequiredFields()
		{
			var list = new List<ExcelPropertyTypeShort>();
			var requiredFields = this.ExcelPropertyTypes.Where(x => x.IsRequired);

			foreach (var requiredField in requiredFields)
			{
				// An empty property name is replaced by the header name.
				var propertyName = !string.IsNullOrEmpty(requiredField.PropertyName)
					? requiredField.PropertyName
					: requiredField.HeaderName;

				list.Add(new ExcelPropertyTypeShort(requiredField.HeaderName, propertyName));
			}

			return list;
		}

		public List<T> Result { get; set; }

		/// <summary>
		/// The parsed rows under the name the upload panels read; the same list as Result.
		/// </summary>
		public List<T> ParsedModels => Result;

		public string FileName { get; set; }
	}
}
