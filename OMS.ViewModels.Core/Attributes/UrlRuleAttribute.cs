/*
 * Rule that passes when the value's string form can be built into a Uri of the configured kind.
 * Null or empty values pass before the enable checks run.
 */
using OMS.ViewModels.Core.Validation;

using System;

namespace OMS.ViewModels.Core.Attributes

{


	public class UrlRuleAttribute : RuleAttribute

	{


		public UrlRuleAttribute(UriKind uriType)

			: this(uriType, Resources.Dictionary.v_UrlIsInvalid)

		{

		}



		public UrlRuleAttribute(UriKind uriType, string errorMessage)

			: base(errorMessage)

		{

			UriType = uriType;

		}



		public UriKind UriType { get; }



		public override ValidationResult Validate(object model, object value)

		{

			if (value == null || (value is string stringValue && String.IsNullOrEmpty(stringValue))) return ValidationResult.Successful;

			

			if (this.IsDisabledRule(model))

			{

				return ValidationResult.Successful;

			}



			if (!this.IsEnableRule(model))

			{

				return ValidationResult.Successful;

			}



			try

			{

				// Any exception from the Uri constructor counts as failure; the object is created
				// only to test parsing.
				var uri = new Uri(value.ToString(), UriType);

			}

			catch { return ValidationResult.Fail; }



			return ValidationResult.Successful;

		}

	}

}
