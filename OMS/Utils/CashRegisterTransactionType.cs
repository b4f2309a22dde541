namespace OMS.Utils
{
    /// <summary>
    /// Kinds of cash register transactions that print a receipt.
    /// </summary>
    public enum CashRegisterTransactionType
    {
        PayOut
    }
}
