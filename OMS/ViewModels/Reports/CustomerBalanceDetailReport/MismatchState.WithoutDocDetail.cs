/*
 * States for comparing balances, with None as the zero default.
 */
namespace OMS.ViewModels.Reports.CustomerBalanceDetailReport
{
    public enum MismatchState
    {
        None,
        Mismatch,
        Fixed,
        StillMismatch,
        MissingTransaction
    }
}
