using System.Reflection;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Shared.Common.Managers.CartonsCase;
using OMS.ViewModels.CartonCBM;
using OMS.ViewModels.Core.Base;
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
}
