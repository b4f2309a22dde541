/*
 * Maps one spreadsheet column to a model property by header, alternative headers, property name
 * and type, with required, warning, group and skip-if-null flags and a default value.
 */
namespace OMS.Shared.Common.Models.ExcelModels
{
	public class ExcelPropertyType
	{
		public ExcelPropertyType(
			string headerName,
			string? propertyName = null,
			Type propertyType = null,
			bool isRequired = false,
			bool skipIfNull = false,
			object defaultValue = null,
			bool isWarning = false,
			bool isInGroup = false,
			IReadOnlyList<string> acceptableHeaderNames = null)
		{
			this.HeaderName = headerName;
			// A column given without a type is read as text.
			this.PropertyType = propertyType ?? typeof(string);
			this.IsRequired = isRequired;
			this.DefaultValue = defaultValue;
			// A null or empty property name falls back to the header, so header "Qty" with no
			// property name targets property "Qty".
			this.PropertyName = !string.IsNullOrEmpty(propertyName) ? propertyName : headerName;
			this.SkipIfNull = skipIfNull;
			this.IsWarning = isWarning;
			this.IsInGroup = isInGroup;
			this.AcceptableHeaderNames = acceptableHeaderNames;
		}

		/// <summary>
		/// Short form for a typed column without alternative headers or warning and group flags.
		/// </summary>
		public ExcelPropertyType(
			string headerName,
			Type propertyType,
			bool isRequired = false,
			bool skipIfNull = false,
			object defaultValue = null)
			: this(headerName, (string?)null, propertyType, isRequired, skipIfNull, defaultValue, false, false, (IReadOnlyList<string>?)null)
		{
		}

		public string HeaderName { get; }

		public IReadOnlyList<string> AcceptableHeaderNames { get; }

		public string PropertyName { get; }

		public Type PropertyType { get; }

		public bool IsRequired { get; }

		public bool IsWarning { get; }

		public bool IsInGroup { get; }

		public bool SkipIfNull { get; set; }

		public object DefaultValue { get; set; }

		/// <summary>
		/// The main header is checked first, then each non-empty alternative; comparison is ordinal
		/// and case-sensitive, so "qty" does not match "Qty", and a null list matches only the main
		/// header.
		/// </summary>
		public bool MatchesHeader(string column)
		{
			if (this.HeaderName == column)
			{
				return true;
			}

			if (this.AcceptableHeaderNames == null)
			{
				return false;
			}

			foreach (var acceptableHeaderName in this.AcceptableHeaderNames)
			{
				if (!string.IsNullOrEmpty(acceptableHeaderName) && acceptableHeaderName == column)
				{
					return true;
				}
			}

			return false;
		}

		public override string ToString() => this.PropertyName;
	}
}
