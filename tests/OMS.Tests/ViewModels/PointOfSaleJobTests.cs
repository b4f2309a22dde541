using System.Reflection;
using MireDex.Client.Utils;
using Flurl.Http;
using Flurl.Http.Newtonsoft;
using Flurl.Http.Testing;
using OMS.Domain.Models.Address;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Orders.PaymentTerm;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Enums.Customer;
using OMS.Remote.Services;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models.Address;
using OMS.Utils;
using OMS.ViewModels.Address;
using OMS.ViewModels.Customer.CustomerEditViewModel;
using OMS.Tests.Remote;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Dashboard;
using OMS.Models.Shared.Dashboard;
using OMS.Models.Shared.Enums.Payment;
using OMS.ViewModels.Dictionary.OrderPaymentTermTemplate;
using OMS.ViewModels.PurchaseOrder.Edit;
using OMS.ViewModels.SaleOrder.PointOfSale.Dialogs;
using OMS.ViewModels.SaleOrder.PointOfSale.Dialogs.CustomerEditDialog;
using OMS.ViewModels.SaleOrder.PointOfSale.Dialogs.Models;
using OMS.ViewModels.SaleOrder.PointOfSale.Vouchers;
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
    /// Purchase order, payment terms dialog: a template picked in the dialog takes the order's total from the "InputModel"
    /// that the order's "Terms" (OpenPoTerms) writes, so each row's required amount is worked out (30 % of 1000 is 300).
    /// </summary>
    [Fact]
    public void Picked_payment_term_template_takes_the_orders_total()
    {
        var viewParams = new ViewParams();
        var order = LaidViewModels.Lay<PurchaseOrderViewModel>(viewParams);
        typeof(EditViewModel<PurchaseOrderModel>).GetField("_model", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(order, new PurchaseOrderModel { Total = 1000 });
        // OpenPoTerms writes the key, then opens the dialog through the navigation explorer, which is WPF's and not laid here.
        Assert.ThrowsAny<Exception>(() => typeof(PurchaseOrderViewModel).GetMethod("OpenPoTerms", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(order, null));
        var dialog = LaidViewModels.Lay<OrderPaymentTermEditViewModel>(viewParams);
        typeof(BaseViewModel).GetMethod("InitViewParams", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(dialog, null);
        var template = new OrderPaymentTermModel
        {
            Id = 4, Name = "30/70",
            Items = [new() { Name = "Deposit", PercentAmount = 30, IsDeposit = true }, new() { Name = "Balance", PercentAmount = 70 }]
        };

        dialog.OrderTerm = template;

        Assert.Equal(1000m, template.OrderTotal);
        Assert.Equal(new decimal?[] { 300, 700 }, template.BuildTermTemplateItems().Select(x => x.TermAmount));
    }

    /// <summary>
    /// "Ship info" dialog: each address editor edits the address handed in InputParameter, with its customer and
    /// selected ship-to, so Save hands back the order's address rather than a blank one.
    /// </summary>
    [Fact]
    public void Address_editor_takes_the_handed_address()
    {
        var editor = LaidViewModels.Lay<OrderAddressEditViewModel>();
        var address = new OrderAddressDto { AddressType = AddressType.Billing, Address1 = "1 Main St", City = "Springfield" };
        var shipTo = new CustomerAddressDto { Id = 8, Name = "Dock" };
        editor.InputParameter = new OrderAddressEditModel { Address = address, AddressType = AddressType.Billing, CustomerId = 5, SelectedAddress = shipTo, AskAboutSaveAddress = true };

        typeof(OrderAddressEditViewModel).GetMethod("InitModel", BindingFlags.Instance | BindingFlags.NonPublic, [])!.Invoke(editor, null);

        Assert.Same(address, editor.Model);
        Assert.Same(shipTo, editor.SelectedShippingAddress);
        Assert.Equal(5L, typeof(OrderAddressEditViewModel).GetField("_customerId", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(editor));
    }

    /// <summary>
    /// Point of sale customer dialog: ticking "Default" on a second address clears the first, and a phone typed for
    /// a customer that had none gets its InfoList entry, so the save sends it.
    /// </summary>
    [Fact]
    public void Customer_dialog_keeps_one_default_and_sends_a_new_phone()
    {
        var dialog = LaidViewModels.Lay<PointOfSaleCustomerEditDialogViewModel>();
        AddressItemViewModel Address(bool isDefault)
        {
            var item = LaidViewModels.Lay<AddressItemViewModel>();
            item.Model = new CustomerAddressDto { IsDefault = isDefault };
            item.ParentViewModel = dialog;
            return item;
        }

        var (first, second) = (Address(true), Address(false));
        dialog.ShippingAddresses = new ObservableRangeCollection<AddressItemViewModel>([first, second]);
        second.IsDefault = true;
        Assert.Equal([false, true], dialog.ShippingAddresses.Select(x => x.IsDefault));

        dialog.Model = new CustomerFullInfo { InfoList = [] };
        typeof(PointOfSaleCustomerEditDialogViewModel).GetField("_isEmptyMainPhone", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(dialog, true);
        dialog.MainPhone = "555-0101";
        Assert.Equal(CustomerInfoType.Phone, Assert.Single(dialog.Model.InfoList).Type);
        Assert.False(dialog.IsEmptyMainPhone);
    }

    /// <summary>
    /// Point of sale customer dialog, "Add credit card": a card typed in full (its type, number, name, month, year, CVV and
    /// postal code, as the card panel's inputs write them) validates, so the dialog's Save comes on.
    /// </summary>
    [Fact]
    public void Added_credit_card_typed_in_full_validates()
    {
        var card = LaidViewModels.Lay<PointOfSaleCustomerEditCreditCardViewModel>();
        card.Model = new CustomerCreditCardModel();

        (card.CreditCardType, card.CreditCardNumber, card.NameOnCard, card.CreditCardMonth, card.CreditCardYear, card.Cvv, card.PostalCode) =
            (CreditCardTypes.Visa, "4111111111111111", "Ann Lee", "04", "2031", "123", "11201");

        Assert.Equal(ValidationResult.Successful, card.Validate());
    }

    /// <summary>
    /// Point of sale "Receive transfer" dialog: a line that Load qty (or Select all) ticks shows its tick: Selected raises its
    /// change, and the dialog's Select all follows. (Receive, whose can-execute takes the dialog content, is WPF's.)
    /// </summary>
    [Fact]
    public void Receive_transfer_line_ticked_by_code_shows_its_tick()
    {
        var dialog = LaidViewModels.Lay<PointOfSaleReceiveTransferOrderDialogViewModel>();
        var line = LaidViewModels.Lay<PointOfSaleReceiveTransferOrderDialogItemViewModel>();
        line.ParentViewModel = dialog;
        typeof(PointOfSaleReceiveTransferOrderDialogViewModel).GetField("_items", BindingFlags.Instance | BindingFlags.NonPublic)!
            .SetValue(dialog, new System.Collections.ObjectModel.ObservableCollection<PointOfSaleReceiveTransferOrderDialogItemViewModel>([line]));
        var raised = new List<string?>();
        line.PropertyChanged += (_, e) => raised.Add(e.PropertyName);

        line.Selected = true;

        Assert.Contains(nameof(line.Selected), raised);
        Assert.True(dialog.SelectAll);
    }

    /// <summary>
    /// Point of sale dashboard: a store's revenue block shows what its load maps (its rows and total raise their change, so
    /// the block placed for the selected store fills in when the load ends).
    /// </summary>
    [Fact]
    public void Pos_dashboard_block_shows_the_days_its_load_maps()
    {
        var block = LaidViewModels.Lay<DashboardPosBlockViewModel>();
        var raised = new List<string?>();
        block.PropertyChanged += (_, e) => raised.Add(e.PropertyName);

        block.Map(new DayRevenueReportModel { TotalAmount = 120, Days = [new DayRevenueModel { Day = DayOfWeek.Monday, SaleOrdersAmountWithoutTax = 100, SaleOrdersCount = 2 }] });

        Assert.Contains(nameof(block.Items), raised);
        Assert.Contains(nameof(block.TotalAmount), raised);
        Assert.Equal(100m, Assert.Single(block.Items).TotalAmount);
    }

    /// <summary>
    /// Voucher dialog in search mode: a scanned number (ending in a line break) looks the voucher up by its number.
    /// </summary>
    [Fact]
    public async Task Scanned_voucher_number_is_looked_up()
    {
        _http.RespondWith("{\"Model\":{\"Id\":12,\"Number\":\"V-12\",\"Amount\":25}}").RespondWith("{\"Model\":true}").RespondWith("{\"Model\":true}");
        var voucher = LaidViewModels.Lay<VoucherViewModel>();
        typeof(VoucherViewModel).GetField("_voucherService", BindingFlags.Instance | BindingFlags.NonPublic)!
            .SetValue(voucher, new VoucherService(RemoteServiceTests.Client("PointOfSaleJobTests")));
        typeof(VoucherViewModel).GetField("_transactions", BindingFlags.Instance | BindingFlags.NonPublic)!
            .SetValue(voucher, new ObservableRangeCollection<OMS.Models.Shared.Vouchers.VoucherTransactionDto>());
        voucher.SearchMode = true;

        voucher.Number = "V-12\r\n";
        for (var i = 0; i < 100 && voucher.Balance != 25; i++)
            await Task.Delay(20);

        Assert.EndsWith("/GetByNumber", _http.CallLog[0].Request.Url.Path);
        Assert.Equal(25m, voucher.Balance);
        Assert.Equal("V-12", voucher.Number);
    }

    /// <summary>
    /// Voucher log (a payment's voucher opened by its id, not in search mode): the stored voucher's balance and number are
    /// shown.
    /// </summary>
    [Fact]
    public async Task Voucher_opened_by_its_id_shows_the_stored_voucher()
    {
        _http.RespondWith("{\"Model\":{\"Id\":12,\"Number\":\"V-12\",\"Amount\":25,\"Warehouse\":{\"Id\":1}}}")
            .RespondWith("{\"Model\":true}").RespondWith("{\"Model\":true}");
        var voucher = LaidViewModels.Lay<VoucherViewModel>();
        typeof(VoucherViewModel).GetField("_voucherService", BindingFlags.Instance | BindingFlags.NonPublic)!
            .SetValue(voucher, new VoucherService(RemoteServiceTests.Client("PointOfSaleJobTests")));
        typeof(VoucherViewModel).GetField("_transactions", BindingFlags.Instance | BindingFlags.NonPublic)!
            .SetValue(voucher, new ObservableRangeCollection<OMS.Models.Shared.Vouchers.VoucherTransactionDto>());
        voucher.Id = 12;

        // The base start that follows the fill loads WPF, so only the fill before it is judged.
        await Record.ExceptionAsync(() => (Task)typeof(VoucherViewModel).GetMethod("InitializeInternal", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(voucher, null)!);

        Assert.Equal(25m, voucher.Balance);
        Assert.Equal("V-12", voucher.Number);
    }

    /// <summary>
    /// The campaign dialog's close reaches the order: a pick becomes its campaign; a skip, or an Accept with none picked on
    /// an order without one, leaves it (and so its discounts) as it was. The dialog and the input the service builds (the
    /// order's lines) load WPF, so the close is handed to the service's weighing of it.
    /// </summary>
    [Theory]
    [InlineData(false, true, 1)]
    [InlineData(true, true, 0)]
    [InlineData(false, false, 0)]
    public void The_campaign_dialogs_close_reaches_the_order(bool skipped, bool picked, int chosen)
    {
        var campaign = new OMS.Models.Shared.DiscountCampaign.DiscountCampaignShortModel { Id = 5 };
        var order = new OMS.ViewModels.SaleOrder.PointOfSale.SelectDiscountCampaignOrderViewModel(null!);
        var closed = new PointOfSaleDiscountCampaignDialogResult { Skipped = skipped, SelectedCampaign = picked ? campaign : null };

        Assert.Equal(chosen, typeof(OMS.ViewModels.SaleOrder.PointOfSale.PointOfSaleDialogService).GetMethod("Chosen", BindingFlags.Static | BindingFlags.NonPublic)!.Invoke(null, [order, closed]));
        Assert.Equal(chosen == 1 ? campaign : null, order.DiscountCampaign);
    }
}
