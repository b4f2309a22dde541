/*
 * One payment in the payments report: its amount, its type as text and the user's name.
 */
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.PaymentsReport
{
    [HighlightedClass]
    public class PaymentRow
    {
        [HighlightedMember] public decimal Amount { get; set; }
        [HighlightedMember] public string Type { get; set; }
        [HighlightedMember] public string UserName { get; set; }
    }
}
