/*
 * Register id with start and closed dates, used to set up close info.
 */
namespace OMS.Models.Shared.CashRegister;

public class InitCashRegisterClosedInfoModel
{
    public long CashRegisterId { get; set; }

    public DateTime StartDate { get; set; }

    public DateTime ClosedDate { get; set; }
}
