using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using Flurl.Http;
using Flurl.Http.Newtonsoft;
using Flurl.Http.Testing;
using MireDex.Client.Utils;
using OMS.Domain.Models.WorkOrder.ProductionLine;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.OrderAllocationInfo;
using OMS.Remote.Mappers;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models.Address;
using OMS.Tests.Remote;
using OMS.Tests.Views;
using OMS.ViewModels.Address;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.OrderAllocation;
using OMS.ViewModels.Notes;
using OMS.ViewModels.WorkOrder.ProductionLine;
using Xunit;

namespace OMS.Tests.ViewModels;

/// <summary>
/// Order dialogs: the order address editor's ship-to pick and "Add new ship-to", the quick note of the allocation panel and
/// of a work order step, the acknowledgement dialog's Reject and the item shipping order's read-only fields.
/// </summary>
public class OrderDialogJobTests : IDisposable
{
    private const BindingFlags Hidden = BindingFlags.Instance | BindingFlags.NonPublic;
    private readonly HttpTest _http = new();

    public OrderDialogJobTests()
    {
        FlurlHttp.Clients.UseNewtonsoft();
    }

    public void Dispose() => _http.Dispose();

    /// <summary>
    /// A ship-to picked in the order address editor keeps the order address's own id and names the picked ship-to, which
    /// Save sends (SaveOrderAddress) and the ship order's zone question reads.
    /// </summary>
    [Fact]
    public void A_picked_ship_to_keeps_the_order_addresss_id_and_names_the_ship_to()
    {
        var editor = LaidViewModels.Lay<OrderAddressEditViewModel>();
        Set(editor, "_addressMapper", new AddressMapper());
        var id = Guid.NewGuid();
        Set(editor, "_model", new OrderAddressDto { Id = id, AddressType = AddressType.ShippingAddress, EntityType = BusinessObjectType.ShipOrder, EntityId = 3 });

        editor.SelectedShippingAddress = new CustomerAddressDto { Id = 8, Name = "Dock", Address = "1 Main St" };

        Assert.Equal((id, 8L, "1 Main St"), (editor.Model.Id, editor.Model.CustomerAddressId, editor.Model.Address1));
    }

    /// <summary>
    /// "Add new ship-to" of the order address editor and of the point of sale stores the new ship-to through the customer
    /// address route, which returns its id. Both run after the WPF ship-to dialog, which does not open here, so the
    /// calls are read from the IL.
    /// </summary>
    [Fact]
    public void Add_new_ship_to_saves_through_the_customer_address_route()
    {
        using var calls = new MethodCalls();
        Assert.All(new[] { ("OMS.ViewModels.Address.OrderAddressEditViewModel", "AddNewCustomerShippingAddressAsync"), ("OMS.ViewModels.SaleOrder.PointOfSale.PointOfSaleViewModel", "AddNewCustomerShippingAddress") },
            opener => Assert.Contains(("OMS.Remote.Services.AddressService", "SaveCustomerAddress"), calls.Reached(calls.Type(opener.Item1), opener.Item2)));
    }

    /// <summary>
    /// The order allocation panel's "Edit note" hands the row's order as "Id": the quick note dialog shows that order's
    /// external note (a new one where it has none) and OK stores the edit in that order's notes.
    /// </summary>
    [Theory]
    [InlineData("[{\"Id\":4,\"Text\":\"Leave at dock\",\"NoteReferenceType\":\"External\"}]", "Leave at dock")]
    [InlineData("null", null)]
    public async Task Allocation_panels_note_loads_and_saves_its_orders_note(string notes, string? shown)
    {
        var viewParams = new ViewParams();
        var panel = LaidViewModels.Lay<OrderAllocationOrderPanelViewModel>(viewParams);
        var dialog = new QuickNoteDialog(viewParams, "Ring first");
        Set(panel, "_dialogNavigationExplorer", dialog);
        _http.RespondWith("{\"Model\":{\"Id\":77,\"Notes\":" + notes + "}}").RespondWith("{\"Model\":true}");

        typeof(OrderAllocationOrderPanelViewModel).GetMethod("EditNote", Hidden)!.Invoke(panel, [new OrderAllocationInfoItemDto { OrderId = 77 }]);
        await dialog.Closed;

        Assert.Equal((shown, "77"), (dialog.Shown, _http.CallLog[0].Request.Url.QueryParams.FirstOrDefault("id")?.ToString()));
        Assert.EndsWith("/SaleOrder/SaveSaleOrderNote", _http.CallLog[1].Request.Url.Path);
        Assert.Contains("\"Text\":\"Ring first\"", _http.CallLog[1].RequestBody);
    }

    /// <summary>
    /// A work order step's "Edit note" hands its note as text while "Id" still holds the work order the editor was opened
    /// with: the quick note dialog opens with the step's text and OK hands the edit back to the step, loading and saving no
    /// order.
    /// </summary>
    [Fact]
    public async Task A_steps_note_opens_with_its_text_and_hands_back_the_edit()
    {
        var viewParams = new ViewParams { ["Id"] = 5L };
        var step = LaidViewModels.Lay<WorkOrderProductionFlowItemViewModel>(viewParams);
        Set(step, "_model", new WorkOrderProductionFlowModel { Note = "Glue first" });
        var dialog = new QuickNoteDialog(viewParams, "Glue twice");
        Set(step, "_dialogNavigationExplorer", dialog);

        await (Task)typeof(WorkOrderProductionFlowItemViewModel).GetMethod("ShowNote", Hidden)!.Invoke(step, null)!;

        Assert.Equal(("Glue first", "Glue twice"), (dialog.Shown, step.Note));
        Assert.Empty(_http.CallLog);
    }

    /// <summary>
    /// The acknowledgement dialog's openers set CanReject and branch on IsReject: its Reject button, labelled and shown by
    /// the opener's input, closes it with IsReject. The command hands the window, a WPF control that does not load here, so
    /// what it runs is read from the IL.
    /// </summary>
    [Fact]
    public void Acknowledgement_dialog_rejects_through_its_button()
    {
        using var calls = new MethodCalls();
        Assert.Contains(("OMS.Domain.Models.AcknowledgementEditResultModel", "set_IsReject"), calls.Reached(calls.Type("OMS.ViewModels.Orders.AcknowledgementEditViewModel"), "get_RejectCommand"));

        var view = XDocument.Load(Path.Combine(MainMenuTests.RepositoryRoot(), "OMS.Controls", "Acknowledgement", "AcknowledgementEditControl.xaml"));
        var button = Assert.Single(view.Descendants(), e => (string?)e.Attribute("Command") == "{Binding RejectCommand}");
        Assert.Equal(["{Binding RejectButtonText}", "{Binding ElementName=window}", "{Binding CanReject, Converter={StaticResource BoolToVisibility}}"],
            new[] { "Content", "CommandParameter", "Visibility" }.Select(name => (string?)button.Attribute(name)));
    }

    /// <summary>
    /// The item shipping order's save sends neither its shipping address, e-mail nor customer PO, so its window shows them
    /// read-only, as the view model gives them (no setter), rather than in boxes whose text is dropped.
    /// </summary>
    [Fact]
    public void Item_shipping_order_shows_its_ship_to_e_mail_and_customer_po_read_only()
    {
        var view = XDocument.Load(Path.Combine(MainMenuTests.RepositoryRoot(), "OMS", "UserControls", "ItemShippingOrder", "ItemShippingOrderControl.xaml"));
        var bound = view.Descendants().Where(e => (string?)e.Attribute("Text") is "{Binding ShippingAddress}" or "{Binding Email}" or "{Binding CustomerPO}"
            or "{Binding Model.ShippingAddress}" or "{Binding Model.Email}" or "{Binding Model.CustomerPO}").ToList();

        Assert.Equal(["TextBlock", "TextBlock", "TextBlock"], bound.Select(e => e.Name.LocalName));
    }

    /// <summary>
    /// The quick note dialog as DialogNavigationExplorer opens it (a WPF window, which does not load here): its view model is
    /// made on the shared view parameters and started; the user types the edit and presses OK, whose SaveDialog closes with
    /// the note's text when SaveNote succeeds.
    /// </summary>
    private sealed class QuickNoteDialog(ViewParams viewParams, string edit) : IDialogNavigationExplorer
    {
        public string? Shown;

        public Task<string?> Closed = Task.FromResult<string?>(null);

        public Task<string> ShowEditNoteDialog() => (Closed = Show())!;

        private async Task<string?> Show()
        {
            var note = LaidViewModels.Lay<QuickNote>(viewParams);
            typeof(BaseViewModel).GetMethod("InitViewParams", Hidden)!.Invoke(note, null);
            Set(note, "_saleOrderService", new SaleOrderService(null!, null!, null!, RemoteServiceTests.Client("OrderDialogJobTests"), null!, null!, new OrderNoteMapper(), new RemoteServiceTests.Online(), null!, null!));
            await (Task<bool>)typeof(OrderNoteQuickEditViewModel).GetMethod("InitializeInternal", Hidden)!.Invoke(note, null)!;
            Shown = note.OrderNote.Text;
            note.OrderNote.Text = edit;
            return await (Task<bool>)typeof(OrderNoteQuickEditViewModel).GetMethod("SaveNote", Hidden)!.Invoke(note, null)! ? note.OrderNote.Text : null;
        }
    }

    /// <summary>The quick note dialog without the WPF error hooks its start attaches, which do not load here.</summary>
    private sealed class QuickNote : OrderNoteQuickEditViewModel
    {
        private QuickNote() : base(null!, null!, null!, null!, null!)
        {
        }

        protected override void AttachEvents()
        {
        }
    }

    private static void Set(object target, string field, object value)
    {
        var type = target.GetType();
        while (type.GetField(field, Hidden | BindingFlags.DeclaredOnly) == null)
        {
            type = type.BaseType!;
        }

        type.GetField(field, Hidden | BindingFlags.DeclaredOnly)!.SetValue(target, value);
    }
}
