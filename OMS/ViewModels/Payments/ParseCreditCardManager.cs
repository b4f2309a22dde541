/*
 * Turns raw card-reader input typed into a view model's card-number field into separate card
 * fields, and supplies the month and year choice lists. The reader controller decides whether the
 * field holds a complete swipe and parses it, after which the card number field is overwritten
 * with the parsed number.
 */
using JALNOTIA.MSRP;
using OMS.ViewModels.Payments;

namespace OMS.ViewModels.Payments
{
	public class ParseCreditCardManager
	{
		private readonly MsrController _msrController;

		public ParseCreditCardManager(MsrController msrController)
		{
			_msrController = msrController;
		}

		public IEnumerable<string> Months()
		{
			// Two-digit strings "01" through "12".
			return Enumerable.Range(1, 12).Select(x => x.ToString("D02"));
		}

		public IEnumerable<string> Years()
		{
			// The current year and the next fourteen, as plain strings.
			return Enumerable.Range(DateTime.Now.Year, 15).Select(x => x.ToString());
		}

		public bool IsCardMagneticInfoEntry(ICreditCardViewModel vm) => _msrController.IsCardMagneticInfoEntry(vm.CreditCardNumber);

		public bool IsCardMagneticInfoEnd(ICreditCardViewModel vm) => _msrController.IsCardMagneticInfoEnd(vm.CreditCardNumber);

		public void PrefillCreditCardInfo(ICreditCardViewModel vm)
		{
			// Both checks must pass, so a swipe whose end has not yet arrived is left untouched.
			if (!_msrController.IsCardMagneticInfoEntry(vm.CreditCardNumber) || !_msrController.IsCardMagneticInfoEnd(vm.CreditCardNumber))
			{
				return;
			}

			var cardInfo = _msrController.ParseData(vm.CreditCardNumber);
			if (cardInfo == null)
			{
				return;
			}

			// Track1 data is used for Track1 and combined swipes, and is the only source of
			// NameOnCard.
			if ((cardInfo.TrackType is CCInfoTrackType.Track1 or CCInfoTrackType.Track1And2) && cardInfo.Track1 != null)
			{
				// The month is zero-padded, e.g. 3 becomes "03", to match the list entries.
				var month = $"{cardInfo.Track1.ExpirationDate.Month:00}";
				var year = cardInfo.Track1.ExpirationDate.Year.ToString();

				vm.CreditCardNumber = cardInfo.Track1.PAN;
				// FirstOrDefault leaves the field null when the value is not in the view model's
				// list, such as an expiry year beyond it.
				vm.CreditCardMonth = vm.Months.FirstOrDefault(x => x.Equals(month));
				vm.CreditCardYear = vm.Years.FirstOrDefault(x => x.Equals(year));
				vm.NameOnCard = cardInfo.Track1.Name;
			}

			// Track2-only swipes fill every field except the name.
			if (cardInfo.TrackType == CCInfoTrackType.Track2 && cardInfo.Track2 != null)
			{
				var month = $"{cardInfo.Track2.ExpirationDate.Month:00}";
				var year = cardInfo.Track2.ExpirationDate.Year.ToString();

				vm.CreditCardNumber = cardInfo.Track2.PAN;
				vm.CreditCardMonth = vm.Months.FirstOrDefault(x => x.Equals(month));
				vm.CreditCardYear = vm.Years.FirstOrDefault(x => x.Equals(year));
			}
		}
	}
}
