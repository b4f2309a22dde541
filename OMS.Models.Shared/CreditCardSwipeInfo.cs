/*
 * Holds the card fields read from a swipe: number, month, year and name on card, all as strings.
 */
namespace OMS.Models.Shared
{
    public class CreditCardSwipeInfo
    {
        public string CreditCardNumber { get; set; }
        public string CreditCardMonth { get; set; }
        public string CreditCardYear { get; set; }
        public string NameOnCard { get; set; }
    }
}
