/*
 * Holds one question and its answer as two plain strings, marked for the DevExpress data source
 * wizard.
 */
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.SaleOrderReport
{
    [HighlightedClass]
    public class SaleOrderCustomerAnswerRow
    {
        [HighlightedMember]
        public string Question { get; set; }

        [HighlightedMember]
        public string Answer { get; set; }
    }
}
