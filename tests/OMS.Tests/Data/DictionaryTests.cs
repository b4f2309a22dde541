/*
 * Checks that Dictionary strings load from embedded text and keep numbered placeholders that work
 * with string.Format.
 */
using OMS.Resources;
using Xunit;

namespace OMS.Tests.Data;

public class DictionaryTests
{
    [Fact]
    public void Dictionary_ReadsTheEmbeddedTextAndFormatsItsPlaceholders()
    {
        Assert.Equal("Customer A from Vendor B disconnected",
            string.Format(Dictionary.l_VendorDisconnectedItemPattern, "Customer A", "Vendor B"));
        Assert.Contains("7", string.Format(Dictionary.l_OrdersProcessedTemplate, 7));
    }
}
