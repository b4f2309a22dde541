using System.Linq;

namespace OMS.Shared.Common
{
    /// <summary>
    /// A phone number as typed. Written in international form ("+44 20 ..."), the digits after the
    /// '+' up to the first space, dash or bracket are its country calling code.
    /// </summary>
    public class PhoneNumber
    {
        public PhoneNumber(string number, string iso2 = null)
        {
            Number = number?.Trim();
            this.iso2 = iso2;

            if (Number != null && Number.StartsWith("+"))
            {
                var code = new string(Number.Skip(1).TakeWhile(char.IsDigit).ToArray());
                var separated = Number.Length > code.Length + 1 && " -(".Contains(Number[code.Length + 1]);
                if (code.Length > 0 && separated)
                {
                    CallingCode = code;
                }
            }
        }

        public string Number { get; }

        /// <summary>
        /// The two-letter code of the number's country when it is known; null otherwise.
        /// </summary>
        public string iso2 { get; }

        /// <summary>
        /// The country calling code written with the number; null when it was not written.
        /// </summary>
        public string CallingCode { get; }

        public static explicit operator PhoneNumber(string number) => new PhoneNumber(number);

        public override string ToString() => Number;
    }
}
