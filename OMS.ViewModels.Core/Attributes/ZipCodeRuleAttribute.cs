/*
 * Accepts postal codes of 2 to 12 letters or digits, with inner hyphens or spaces, matched
 * case-insensitively.
 */
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Core.Attributes

{

	public class ZipCodeRuleAttribute : RegularExpressionRuleAttribute

	{

		private const string ZipCodeRegularExp = "^(?i)[A-Z0-9][A-Z0-9\\- ]{0,10}[A-Z0-9]$"; 



		public ZipCodeRuleAttribute() : base(ZipCodeRegularExp)

		{

			// The parameterless form sets a message code rather than message text.
			ErrorMessageCode = "e_invalidZipCode";

		}



		public ZipCodeRuleAttribute(string errorMessage) : base(ZipCodeRegularExp, errorMessage)

		{

		}

	}

}
