namespace OMS.Exceptions
{
    /// <summary>
    /// The kinds of errors the screens report to the user.
    /// </summary>
    public enum OmsExceptionType
    {
        /// <summary>
        /// A scanned or searched pallet does not exist (in the warehouse looked in).
        /// </summary>
        PalletWasNotFound = 0,
    }
}
