/*
 * Checks that a customer statement's page footer takes a height of 25 when the payment link is
 * hidden or its URL is empty. When a link is shown with a URL, the footer keeps a different
 * height.
 */
using DevExpress.XtraReports.UI;
using OMS.Reports.Customer.CustomersStatements;
using OMS.Reports.DataSources.CustomerStatementsReport;
using Xunit;

namespace OMS.Tests.Reports;

public class CustomerStatementReportTests
{
    [Theory]
    [InlineData(true, "https://pay.example/1", false)]
    [InlineData(false, "https://pay.example/1", true)]
    [InlineData(true, "", true)]
    public void Statement_shrinks_its_footer_when_there_is_no_usable_payment_link(bool showLink, string url, bool shrunk)
    {
        // The single data row alone decides the footer; the shown-with-URL case is the only one
        // that is not shrunk.
        var report = new CustomersStatementsReport
        {
            DataSource = new[] { new CustomerStatementsDataSourceRow { ShowPaymentLink = showLink, PaymentLinkUrl = url } },
        };

        report.CreateDocument();

        // The height is read after CreateDocument, because the footer is sized while the document
        // is built.
        Assert.Equal(shrunk, report.Bands.GetBandByType<PageFooterBand>().Height == 25);
    }
}
