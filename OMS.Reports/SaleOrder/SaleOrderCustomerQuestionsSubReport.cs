/*
 * Report whose constructor only loads the layout defined in its designer part.
 */
using DevExpress.XtraReports.UI;

namespace OMS.Reports.SaleOrder;

public partial class SaleOrderCustomerQuestionsSubReport : XtraReport
{
    public SaleOrderCustomerQuestionsSubReport()
    {
        InitializeComponent();
    }
}
