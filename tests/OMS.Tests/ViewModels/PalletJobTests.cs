/*
 * Pallet view models are built by LaidViewModels.Lay without running their constructors, and each
 * test writes the private fields it needs through reflection before calling the private member
 * under test. The tests cover the bulk-assign split through PalletPipeline, the pallet list's
 * CanDelete guard and bulk creation's GenerateNumbersAsync. The bulk-assign row's note and name
 * changes are checked from IL through MethodCalls. No state is shared between tests.
 */
using System.Reflection;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Pallet;
using OMS.Models.Shared.Dictionaries.Pallet.BulkAssign;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums.Pallet;
using OMS.Utils;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Dictionary.Pallet;
using OMS.ViewModels.Dictionary.Pallet.BulkCreate;
using Xunit;

namespace OMS.Tests.ViewModels;

/// <summary>
/// The pallet screens' jobs: bulk assignment's split of the lines and its rows' note and name, the pallet list's delete and bulk
/// creation's numbers.
/// The view models' constructors need WPF, which does not load here, so they are laid without them.
/// </summary>
public class PalletJobTests
{
    [Fact]
    public void A_partly_assigned_line_offers_its_remaining_quantity_for_assignment()
    {
        // Pallet 1 holds 30 of the line while 20 are unassigned, so the pipeline lists the line
        // once as assigned and once as unassigned, offering 20.
        var line = new BulkAssignPalletItemDto { ItemId = 3, ShipOrderId = 8, PalletId = 1, AssignedQty = 30, NotAssignedQty = 20, Brands = new List<BrandDto>() };

        var pipeline = new PalletPipeline(new List<BulkAssignPalletItemDto> { line });

        Assert.Single(pipeline.Assigned());
        Assert.Equal(20m, Assert.Single(pipeline.Unassigned()).TotalQty);
    }

    [Fact]
    public void Delete_is_refused_while_a_ticked_pallet_is_not_open()
    {
        var list = LaidViewModels.Lay<PalletListViewModel>();
        var open = new PalletListItemViewModel(new PalletListDto { Id = 1, Status = PalletStatus.Open }, list);
        var shipped = new PalletListItemViewModel(new PalletListDto { Id = 2, Status = PalletStatus.Shipped }, list);
        open.SetSelection(true);
        shipped.SetSelection(true);
        // Items and _selectedModel are declared on the generic list base, so their fields are
        // looked up on that closed type rather than on PalletListViewModel.
        var baseList = typeof(ListViewModel<PalletListDto, OMS.Models.Shared.Filter.PalletFilter, PalletListItemViewModel>);
        baseList.GetField("<Items>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic)!
            .SetValue(list, new ObservableRangeCollection<PalletListItemViewModel>(new[] { open, shipped }));
        // The selected row is the open pallet, so a check that read only the selection would pass;
        // the ticked shipped pallet is what must refuse the delete.
        baseList.GetField("_selectedModel", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(list, open);

        var canDelete = (bool)typeof(PalletListViewModel).GetMethod("CanDelete", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(list, null)!;

        Assert.False(canDelete, "Delete removes every ticked pallet, the shipped one too");
    }

    [Fact]
    public async Task External_numbers_name_the_rows_they_reach_when_there_are_more_rows()
    {
        var bulk = LaidViewModels.Lay<BulkCreatePalletViewModel>();
        var rows = Enumerable.Range(0, 3).Select(_ =>
        {
            var row = LaidViewModels.Lay<BulkCreatePalletItemViewModel>();
            // Each row gets an empty PalletDto through the field declared on
            // EditViewModel<PalletDto>, so every Name starts null.
            typeof(EditViewModel<PalletDto>).GetField("_model", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(row, new PalletDto());
            return row;
        }).ToList();
        Set(bulk, "_pallets", new ObservableRangeCollection<BulkCreatePalletItemViewModel>(rows));
        // External numbering with two numbers for three rows gives P-1 to the first row and P-2 to
        // the second, while the third keeps a null name.
        Set(bulk, "_warehouse", new WarehouseDto
        {
            Settings = new WarehouseSettingsDto { NumberingType = WarehouseSettingsType.External, ExternalNumbersList = ["P-1", "P-2"] }
        });

        await (Task)typeof(BulkCreatePalletViewModel).GetMethod("GenerateNumbersAsync", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(bulk, null)!;

        Assert.Equal(["P-1", "P-2", null], rows.Select(x => x.Model.Name));
    }

    /// <summary>Read from the IL, as the note and name dialogs are WPF's.</summary>
    [Fact]
    public void Bulk_assign_a_pallet_row_shows_the_note_and_name_its_dialogs_confirm()
    {
        using var calls = new OMS.Tests.Views.MethodCalls();
        var row = calls.Type("OMS.ViewModels.Dictionary.Pallet.BulkAssignPalletViewModel");

        Assert.True(calls.Raises(row, "OpenNote", nameof(BulkAssignPalletViewModel.NoteText)));
        Assert.True(calls.Raises(row, "EditPalletName", nameof(BulkAssignPalletViewModel.Name)));
    }

    /// <summary>
    /// GetField is called on the runtime type only, so this finds only fields declared on that
    /// exact class and not private fields of its bases.
    /// </summary>
    private static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(target, value);
}
