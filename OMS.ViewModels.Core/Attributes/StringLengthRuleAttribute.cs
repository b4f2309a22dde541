/*
 * Validation rule that bounds the length of a string property. The limits are either fixed by the
 * constructor or read at validation time from other properties of the model through a nested
 * property lookup. Null or empty strings, and rules that are disabled or not enabled for the
 * model, always pass.
 */
using OMS.ViewModels.Core.Validation;

using System;

using System.Collections.Generic;




using OMS.Utils.Helpers;

using Dict = OMS.Resources.Dictionary;



namespace OMS.ViewModels.Core.Attributes

{
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]

	public class StringLengthRuleAttribute : RuleAttribute

	{
		/// <summary>
		/// Set only by the property-name constructor when it is given no message; the other
		/// constructors leave it false, so their message stays as built.
		/// </summary>
		private bool _canUpdateErrorMessage;



		/// <summary>
		/// The limit is read from another property at validation time; unless a message is given,
		/// the message is rebuilt on each check to show the limit actually used.
		/// </summary>
		public StringLengthRuleAttribute(string oppositeMaxProperty, string errorMessage = null)

		{

			OppositeMaxProperty = oppositeMaxProperty;

			ErrorMessage = errorMessage;

			_canUpdateErrorMessage = string.IsNullOrEmpty(errorMessage);

		}



		public StringLengthRuleAttribute(int maxLength, string errorMessage = null)

		{

			// The message is formatted once here from the fixed limit.
			MaxLength = maxLength;ErrorMessage = string.IsNullOrEmpty(errorMessage) ? string.Format(Dict.v_maxStringLength, MaxLength) : errorMessage;

		}



		public StringLengthRuleAttribute(int minLength, int maxLength) 

		{

			MaxLength = maxLength;

			MinLength = minLength;

			ErrorMessage = string.Format(Dict.v_stringLenghtRange, MinLength, MaxLength);

		}



		public string OppositeMaxProperty { get; set; }

		/// <summary>
		/// No constructor takes this value, so it is set as a named argument where the attribute is
		/// applied.
		/// </summary>
		public string OppositeMinProperty { get; set; }


		/// <summary>
		/// Stays 0 under the property-name constructor, so if the looked-up value is not an int,
		/// every non-empty string fails the max check.
		/// </summary>
		public int MaxLength { get; }

		public int? MinLength { get; }



		public override ValidationResult Validate(object model, object value)

		{

			if (IsDisabledRule(model)) return ValidationResult.Successful;

			if (!IsEnableRule(model)) return ValidationResult.Successful;



			var stringValue = (string)value;

			if (string.IsNullOrEmpty(stringValue)) return ValidationResult.Successful;



			// Starts from the fixed bounds; a lookup overrides one only when it returns a boxed
			// int, and any other type or null keeps the fixed value.
			int? maxLengthValue = this.MaxLength;

			int? minLengthValue = this.MinLength;



			if (!string.IsNullOrEmpty(OppositeMaxProperty))

			{

				var rangeMaxPropertyValue = MemberHelper.GetNestedPropertyValue(OppositeMaxProperty, model);

				if (rangeMaxPropertyValue is int)
				{
					int maxProperty = (int)rangeMaxPropertyValue;

					maxLengthValue = maxProperty;

				}

			}

			if (!string.IsNullOrEmpty(OppositeMinProperty))

			{

				var rangeMinPropertyValue = MemberHelper.GetNestedPropertyValue(OppositeMinProperty, model);

				if (rangeMinPropertyValue is int)
				{
					int minProperty = (int)rangeMinPropertyValue;

					minLengthValue = minProperty;

				}

			}



			if (_canUpdateErrorMessage)

			{

				// With min 2 and max 10 the range message is used; with no min only the max
				// message is built.
				ErrorMessage = minLengthValue != null ?

					string.Format(Dict.v_stringLenghtRange, minLengthValue, maxLengthValue)

					: string.Format(Dict.v_maxStringLength, maxLengthValue);

			}



			// A null minimum skips this check; with a minimum of 5, "abc" fails.
			if (minLengthValue != null && stringValue.Length < minLengthValue) return ValidationResult.Fail;



			// maxLengthValue is never null here, because it starts from the int MaxLength and is
			// only replaced by ints; with a max of 10, an 11-character string fails.
			if (stringValue.Length > maxLengthValue) return ValidationResult.Fail;



			return ValidationResult.Successful;

		}
	}

}
