using System.Reflection;
using System.Runtime.CompilerServices;
using Flurl.Http;
using Flurl.Http.Newtonsoft;
using Flurl.Http.Testing;
using Newtonsoft.Json.Linq;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item.Item.Params;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Remote.Services.Item;
using OMS.Shared.Common.Managers.CartonsCase;
using OMS.Tests.Remote;
using OMS.ViewModels.CartonCBM;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Item;
using OMS.ViewModels.Item.Managers;
using OMS.ViewModels.PurchaseOrder.Edit;
using OMS.ViewModels.PurchaseOrder.Edit.WarehousesList;
using OMS.ViewModels.PurchaseOrder.Edit.WarehousesList.Model;
using Xunit;

namespace OMS.Tests.ViewModels;

/// <summary>
/// The sale order line's pieces per unit (F10): the pieces typed work out the quantity that Save hands back to the line.
/// </summary>
public class ItemJobTests
{
    [Fact]
    public void Pieces_typed_in_the_pieces_per_unit_dialog_work_out_the_line_quantity()
    {
        // The constructor's parameter types need WPF, which does not load here; the fields its setters use are laid as
        // the constructor lays them.
        var dialog = LaidViewModels.Lay<PiecesPerUnitEditViewModel>();
        typeof(PiecesPerUnitEditViewModel).GetField("_cartonCaseManager", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(dialog, new CartonCaseManager());

        dialog.PiecesPerUnit = 12;
        dialog.Qty = 36;

        Assert.Equal(3m, dialog.Result);
    }

    [Fact]
    public void A_rate_typed_in_the_pieces_per_unit_dialog_stays_when_the_pieces_are_typed()
    {
        var dialog = LaidViewModels.Lay<PiecesPerUnitEditViewModel>();
        typeof(PiecesPerUnitEditViewModel).GetField("_cartonCaseManager", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(dialog, new CartonCaseManager());
        dialog.PiecesPerUnit = 3;
        dialog.RatePerPiece = 0.25m;

        dialog.Rate = 1m;
        dialog.Qty = 6;

        Assert.Equal(1m, dialog.Rate);
        Assert.Equal(2m, dialog.Result);
    }

    [Fact]
    public void A_quantity_typed_for_a_second_store_of_a_purchase_order_line_leaves_the_rest_on_the_default_store()
    {
        // "Open item warehouses" on a line of 100: 30 typed for a second store leaves 70 on the default one, so Apply
        // keeps the line at 100.
        const BindingFlags Hidden = BindingFlags.Instance | BindingFlags.NonPublic;
        var line = LaidViewModels.Lay<PurchaseOrderItemViewModel>();
        typeof(EditViewModel<PurchaseOrderItemShortModel>).GetField("_model", Hidden)!.SetValue(line, new PurchaseOrderItemShortModel { Qty = 100 });
        var list = LaidViewModels.Lay<PurchaseOrderItemWarehousesListViewModel>();
        typeof(PurchaseOrderItemWarehousesListViewModel).GetField("_selectedItem", Hidden)!.SetValue(list, line);
        typeof(PurchaseOrderItemWarehousesListViewModel).GetProperty("InputModel", Hidden)!.SetValue(list, new PurchaseOrderWarehousesModel());
        PurchaseOrderItemWarehousesInfoViewModel Store(bool isDefault, decimal? qty)
        {
            var store = LaidViewModels.Lay<PurchaseOrderItemWarehousesInfoViewModel>();
            typeof(EditViewModel<PurchaseOrderItemWarehousesInfo>).GetField("_model", Hidden)!.SetValue(store, new PurchaseOrderItemWarehousesInfo { Warehouse = new NameDto(), Qty = qty });
            store.ParentViewModel = list;
            store.IsDefault = isDefault;
            return store;
        }
        var defaultStore = Store(true, 100);
        var secondStore = Store(false, null);
        // Made with its rows, since a collection's change event needs WPF here.
        typeof(PurchaseOrderItemWarehousesListViewModel).GetField("_items", Hidden)!.SetValue(list, new OMS.Utils.ObservableRangeCollection<PurchaseOrderItemWarehousesInfoViewModel>(new List<PurchaseOrderItemWarehousesInfoViewModel> { defaultStore, secondStore }));

        secondStore.Qty = 30;

        Assert.Equal(70m, defaultStore.Qty);
    }

    [Fact]
    public async Task A_new_item_starts_from_the_servers_new_item_and_its_price_levels()
    {
        // The item list's New, the menu and each "Add new item" lookup open the editor with no id: its start
        // (ItemEditInitManager.InitNew) builds the item from the opener's input, then maps its price levels.
        FlurlHttp.Clients.UseNewtonsoft();
        using var http = new HttpTest();
        http.RespondWith("{\"Model\":{\"Name\":\"Lamp\",\"ItemPriceLevels\":[]}}");
        var edit = LaidViewModels.Lay<ItemEditViewModel>();
        edit.ItemInputModel = new InitNewItemModel { Name = "Lamp" };
        var manager = (ItemEditInitManager)RuntimeHelpers.GetUninitializedObject(typeof(ItemEditInitManager));
        typeof(ItemEditInitManager).GetField("_itemService", BindingFlags.Instance | BindingFlags.NonPublic)!
            .SetValue(manager, new ItemService(RemoteServiceTests.Client("ItemJobTests"), null!, null!, null!, null!, null!, null!, null!));

        await Record.ExceptionAsync(() => (Task)typeof(ItemEditInitManager).GetMethod("InitNew", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(manager, [edit, null])!);

        var call = Assert.Single(http.CallLog);
        Assert.EndsWith("/GetNewEmpty", call.Request.Url.Path);
        Assert.Equal("Lamp", (string)JObject.Parse(call.RequestBody)["Name"]!);
        Assert.NotNull(edit.Model.ItemPriceLevels);
    }
}
