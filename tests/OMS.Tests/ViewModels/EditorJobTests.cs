using System.Collections.ObjectModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using Flurl.Http;
using Flurl.Http.Newtonsoft;
using Flurl.Http.Testing;
using OMS.Core.Providers;
using OMS.Domain.Models.PickOrder;
using OMS.Domain.Models.TransferOrder;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Settings.Helpers;
using OMS.Models.Shared.VendorCredit;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Mappers;
using OMS.Remote.Services.Item;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Notification;
using OMS.Shared.Common.Enums.Notifications;
using OMS.Shared.Common.Providers.Cache;
using OMS.Tests.Remote;
using OMS.Tests.Views;
using OMS.Utils;
using OMS.Models.Shared.PickOrder.Flip;
using OMS.ViewModels.Core.Warehouse.Models;
using OMS.ViewModels.PickOrder.Edit;
using OMS.ViewModels.PickOrder.Edit.DetailedPanels;
using OMS.ViewModels.Settings;
using OMS.ViewModels.Settings.Notifications;
using OMS.ViewModels.Settings.OutgoingEmails.Models;
using OMS.ViewModels.TransferOrder.Edit;
using OMS.ViewModels.VendorCredit.Edit;
using OMS.ViewModels.VendorCredit.Edit.Managers;
using Xunit;

namespace OMS.Tests.ViewModels;

/// <summary>
/// Editors followed from their opener through their inputs to what Save sends: a transfer order's picked line and scan
/// box, a vendor credit made from a bill, the e-mail senders of a specific user and the company's customer order updates.
/// The constructors' parameter types need WPF, which does not load here; the fields each path uses are laid as the
/// constructor and the start lay them.
/// </summary>
public class EditorJobTests
{
    [Fact]
    public async Task A_transfer_line_picked_in_a_blank_row_is_one_that_Save_keeps()
    {
        // Save and Quick save send the rows that are not blank. The blank row's validation, which runs once it holds an
        // item, reads the row's properties, some of which need WPF, so it is not followed here.
        var order = LaidViewModels.Lay<TransferOrderEditViewModel>();
        var (row, blank) = (Row(order), Row(order));
        Set(order, "_orderItems", new ObservableRangeCollection<TransferOrderItemViewModel>(new List<TransferOrderItemViewModel> { row, blank }));

        await Record.ExceptionAsync(() => row.SetItemInternal(new SellingItemModel { Name = "Lamp" }, false));

        Assert.Equal([row], order.OrderItems.Where(x => !x.IsEmptyItem));

        static TransferOrderItemViewModel Row(TransferOrderEditViewModel order)
        {
            // A blank row as the editor's start adds it (IsEmptyItem set).
            var row = LaidViewModels.Lay<TransferOrderItemViewModel>();
            Set(row, "_model", new TransferOrderItemModel());
            Set(row, "_isEmptyItem", true);
            row.ParentViewModel = order;
            return row;
        }
    }

    [Fact]
    public async Task The_transfer_scan_box_is_empty_again_after_a_scan()
    {
        // The scan box sends its code on Enter (the SearchQuery setter stores it and searches), so a code scanned twice
        // is searched twice only where the box was emptied after the first search.
        FlurlHttp.Clients.UseNewtonsoft();
        using var http = new HttpTest();
        http.RespondWith("{\"List\":[]}");
        var order = LaidViewModels.Lay<TransferOrderEditViewModel>();
        Set(order, "_model", new TransferOrderModel());
        Set(order, "_itemService", new ItemService(RemoteServiceTests.Client("EditorJobTests"), null!, null!, null!, null!, null!, new RemoteServiceTests.Online(), null!));
        Set(order, "_searchQuery", "0123");

        await Record.ExceptionAsync(() => (Task)typeof(TransferOrderEditViewModel).GetMethod("SearchItems", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(order, ["0123"])!);

        Assert.Single(http.CallLog);
        Assert.Null(order.SearchQuery);
    }

    [Fact]
    public async Task A_vendor_credit_made_from_a_bill_opens_with_its_lines_and_a_new_one_takes_notes()
    {
        var manager = (VendorCreditInitManager)RuntimeHelpers.GetUninitializedObject(typeof(VendorCreditInitManager));
        var settings = new MemoryCacheProvider<CompanySettingsDto>();
        settings.Set("company_settings", new CompanySettingsDto());
        Set(manager, "_companySettingsProvider", new CompanySettingsProvider(null!, settings, null!, null!, null!));
        Set(manager, "_vendorCreditMapper", new VendorCreditMapper(new OrderNoteMapper(), new OrderTagMapper()));

        // The bill editor's "Create vendor credit" hands the credit it builds from the bill under "InputModel".
        var fromBill = LaidViewModels.Lay<VendorCreditViewModel>();
        fromBill.InputModel = new VendorCreditDto { Items = [new VendorCreditItemDto { Qty = 2, LinkedExpenses = [] }], Expenses = [new VendorCreditExpenseDto { Amount = 5 }] };
        await Record.ExceptionAsync(() => manager.Init(fromBill, null));
        Assert.Single(fromBill.Model.Items);
        Assert.Single(fromBill.Model.Expenses);

        var blank = LaidViewModels.Lay<VendorCreditViewModel>();
        await Record.ExceptionAsync(() => manager.Init(blank, null));
        Assert.NotNull(blank.Model.Notes);
    }

    [Fact]
    public void A_specific_user_sender_keeps_its_user_where_it_is_chosen_stored_and_loaded()
    {
        // Company settings' outgoing e-mails: the row's specific user choice, then its user, as the settings save normalises it.
        var row = new OutgoingEmailDocumentSettingRowModel { Model = new OutgoingEmailDocumentSettingDto { DocumentType = BusinessObjectType.SaleOrder } };
        row.SendFromMode = OutgoingEmailSendFromMode.User;
        row.SendFromUserId = 5;
        Assert.True(row.IsSpecificUserMode);
        Assert.Equal(5L, Assert.Single(OutgoingEmailSenderHelper.NormalizeDocumentSettings([row.Model])).SendFromUserId);

        // A warehouse's sender block offering the specific user, loaded from a stored sender and written back; the tag
        // notification settings' block.
        var block = new NotificationSenderBlockModel(WarehouseNotificationEvent.ShipOrderShipped,
            new WarehouseNotificationSenderSettingDto { EventType = WarehouseNotificationEvent.ShipOrderShipped, SendFromMode = OutgoingEmailSendFromMode.User, SendFromUserId = 5 });
        var stored = new List<WarehouseNotificationSenderSettingDto>();
        block.UpsertInto(stored);
        Assert.True(block.IsSpecificUserMode);
        Assert.Equal(5L, Assert.Single(stored).SendFromUserId);
        Assert.Equal(5L, new NotificationSenderBlockModel(OutgoingEmailSendFromMode.User, 5).SendFromUserId);
    }

    [Fact]
    public async Task Company_settings_Save_sends_the_customer_order_updates_frequency_of_each_internal_user()
    {
        var settings = LaidViewModels.Lay<CompanySettingsEditViewModel>();
        Set(settings, "_model", new CompanySettingsDto());
        Set(settings, "_customerOrderUpdatesInternalUsers", new ObservableCollection<CustomerOrderUpdatesRecipientRowModel>
        {
            new() { UserId = 3, Frequency = CustomerOrderUpdatesFrequency.Daily }
        });

        await Record.ExceptionAsync(() => (Task)typeof(CompanySettingsEditViewModel).GetMethod("SaveInternal", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(settings, null)!);

        var recipient = Assert.Single(settings.Model.CustomerOrderUpdatesSettings.Recipients, r => r.UserId == 3);
        Assert.Equal(CustomerOrderUpdatesFrequency.Daily, recipient.Frequency);
    }

    [Fact]
    public void A_pick_order_lot_flip_whose_shared_lot_cannot_cover_both_picks_cannot_be_saved()
    {
        // Two allocated lots of 5 both pick lot 1 (8 units), which cannot cover 5 + 5; each also picks a lot of its own
        // that is large enough. The shared lot's error must stay on both, so Save stays off.
        var panel = LaidViewModels.Lay<PickOrderFlipLotsPanelViewModel>();
        PickOrderFlipSuggestedLotViewModel Suggestion(PickOrderFlipAllocatedLotViewModel parent, long lotId, decimal qty)
        {
            var suggestion = LaidViewModels.Lay<PickOrderFlipSuggestedLotViewModel>();
            Set(suggestion, "_model", new PickOrderItemFlipSuggestedLotModel { Id = lotId, LotName = $"L{lotId}", LotQty = qty });
            Set(suggestion, "_selected", true);
            suggestion.ParentViewModel = parent;
            return suggestion;
        }
        var lots = new[] { ("A", 2L), ("B", 3L) }.Select(x =>
        {
            var lot = LaidViewModels.Lay<PickOrderFlipAllocatedLotViewModel>();
            Set(lot, "_model", new PickOrderItemFlipLotModel { LotName = x.Item1, LotQty = 5m });
            lot.ParentViewModel = panel;
            lot.SuggestedLots = new ObservableCollection<PickOrderFlipSuggestedLotViewModel> { Suggestion(lot, 1, 8m), Suggestion(lot, x.Item2, 10m) };
            return lot;
        }).ToList();
        Set(panel, "_allocatedLots", new ObservableCollection<PickOrderFlipAllocatedLotViewModel>(lots));

        panel.ValidateLots();

        Assert.True(lots.All(x => x.HasValidationError), "errors: " + string.Join(" | ", lots.Select(x => x.ValidationError ?? "none")));
        Assert.False(panel.SaveCommand.CanExecute(), "Save is enabled for a flip the shared lot cannot cover");
    }

    [Fact]
    public void Pick_order_Set_zero_qty_on_selected_rows_leaves_the_blank_row_blank()
    {
        // A picked line and the grid's blank row are both ticked; Set zero qty is meant for the real line only.
        var order = LaidViewModels.Lay<PickOrderEditViewModel>();
        var rows = new[] { false, true }.Select(blank =>
        {
            var row = LaidViewModels.Lay<PickOrderItemViewModel>();
            Set(row, "_model", new PickOrderItemModel { PickedQty = blank ? null : 5m });
            Set(row, "_isEmptyItem", blank);
            Set(row, "_selected", true);
            return row;
        }).ToList();
        order.Items = new ObservableRangeCollection<PickOrderItemViewModel>(rows);

        typeof(PickOrderEditViewModel).GetMethod("SetZeroQty", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(order, null);

        Assert.Equal(0m, rows[0].PickedQty);
        Assert.True(rows[1].PickedQty == null, $"the blank row got picked qty {rows[1].PickedQty}");
    }

    [Fact]
    public void A_task_category_editor_offers_Delete_by_the_entity_type_its_drop_down_sets()
    {
        // The editor needs WPF to be built, so its IL is read: Delete's gate reads the field the drop-down writes.
        using var calls = new MethodCalls();
        var reached = calls.Reached(calls.Type("OMS.ViewModels.Dictionary.UserTaskType.UserTaskTypeEditViewModel"), "CanDelete");

        Assert.Contains(reached, call => call.Name == "get_BusinessObjectTypeId");
        Assert.DoesNotContain(reached, call => call.Name == "get_EntityType");
    }

    private static void Set(object target, string field, object value)
    {
        var type = target.GetType();
        while (type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) == null)
        {
            type = type.BaseType!;
        }

        type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)!.SetValue(target, value);
    }
}
