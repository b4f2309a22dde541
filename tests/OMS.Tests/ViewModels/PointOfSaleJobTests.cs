using System.Reflection;
using Flurl.Http;
using Flurl.Http.Newtonsoft;
using Flurl.Http.Testing;
using OMS.Domain.Models.Orders.PaymentTerm;
using OMS.Remote.Services;
using OMS.Tests.Remote;
using OMS.ViewModels.Dictionary.OrderPaymentTermTemplate;
using OMS.ViewModels.SaleOrder.PointOfSale.Dialogs;
using Xunit;

namespace OMS.Tests.ViewModels;

/// <summary>
/// The point of sale's jobs (and the purchase order's payment terms dialog) whose view models run here (the point of
/// sale's own view model loads WPF, so its jobs are not run here).
/// </summary>
public class PointOfSaleJobTests : IDisposable
{
    private readonly HttpTest _http = new();

    public PointOfSaleJobTests()
    {
        FlurlHttp.Clients.UseNewtonsoft();
    }

    public void Dispose() => _http.Dispose();

    /// <summary>
    /// The discount campaign dialog's coupon box: a coupon its number finds is kept, so Accept hands it back.
    /// </summary>
    [Fact]
    public async Task Coupon_found_by_its_number_is_kept()
    {
        _http.RespondWith("{\"Model\":{\"Id\":31,\"Name\":\"Spring\",\"CouponNumber\":\"C-31\",\"IsCoupon\":true}}");
        var dialog = LaidViewModels.Lay<PointOfSaleDiscountCampaignDialogViewModel>();
        typeof(PointOfSaleDiscountCampaignDialogViewModel).GetField("_discountCampaignService", BindingFlags.Instance | BindingFlags.NonPublic)!
            .SetValue(dialog, new DiscountCampaignService(RemoteServiceTests.Client("PointOfSaleJobTests")));

        dialog.CouponNumber = "C-31";
        for (var i = 0; i < 100 && dialog.SelectedCoupon == null; i++)
            await Task.Delay(20);

        Assert.EndsWith("/LoadCouponByNumber", Assert.Single(_http.CallLog).Request.Url.Path);
        Assert.Equal(31L, dialog.SelectedCoupon?.Id);
    }

    /// <summary>
    /// Purchase order, payment terms dialog: a template picked in the dialog takes the order's total handed in
    /// "InputModel", so each row's required amount is worked out (30 % of 1000 is 300).
    /// </summary>
    [Fact]
    public void Picked_payment_term_template_takes_the_orders_total()
    {
        var dialog = LaidViewModels.Lay<OrderPaymentTermEditViewModel>();
        typeof(OrderPaymentTermEditViewModel).GetProperty("InputModel", BindingFlags.Instance | BindingFlags.NonPublic)!
            .SetValue(dialog, new OrderPaymentTermModel { OrderTotal = 1000 });
        var template = new OrderPaymentTermModel
        {
            Id = 4, Name = "30/70",
            Items = [new() { Name = "Deposit", PercentAmount = 30, IsDeposit = true }, new() { Name = "Balance", PercentAmount = 70 }]
        };

        dialog.OrderTerm = template;

        Assert.Equal(1000m, template.OrderTotal);
        Assert.Equal(new decimal?[] { 300, 700 }, template.BuildTermTemplateItems().Select(x => x.TermAmount));
    }
}
