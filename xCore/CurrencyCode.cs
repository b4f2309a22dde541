namespace xCore
{
    /// <summary>
    /// Values are ISO 4217 numeric codes kept as strings so leading zeros survive, as in "036".
    /// </summary>
    public class CurrencyCode
    {
        #region Public Constants ***************************************
        
        public const string Usd = "840"; // US Dollar - https://en.wikipedia.org/wiki/ISO_4217
        public const string Cad = "124"; // Canadian Dollar
        /// <summary>
        /// Stored as "036", not 36; numeric parsing would lose the leading zero.
        /// </summary>
        public const string Aud = "036"; // Australian Dollar
        public const string Eur = "978"; // Euro
        public const string Gbp = "826"; // British Pound
        public const string Nzd = "554"; // New Zealand Dollar

        #endregion
    }
}
