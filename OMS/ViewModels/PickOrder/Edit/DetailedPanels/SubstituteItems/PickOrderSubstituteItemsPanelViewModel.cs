/*
 * Drives the panel where a user replaces pick order items with a substitute item. InitData loads
 * partial-substitution info and candidate substitutes from the remote services under a busy
 * indicator, and for a partial substitution also builds the linked ship orders and an allocation
 * breakdown. Child rows call OnItemSelectionChanged to keep a single selection, CanSave requires
 * that selection, and Save may confirm the price in a dialog before sending one substitution line
 * per pick order item.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Item.Item.SubstitutedItem;
using OMS.Models.Shared.PickOrder.SubstituteItem;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.PickOrder;
using OMS.Resources;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.PickOrder.Edit.DetailedPanels.Models;
using OMS.ViewModels.PickOrder.Edit.DetailedPanels.SubstituteItems.DialogModels;
using System.Collections.ObjectModel;

namespace OMS.ViewModels.PickOrder.Edit.DetailedPanels.SubstituteItems;
using Dictionary = OMS.Resources.Dictionary;

public class PickOrderSubstituteItemsPanelViewModel : DetailedPanelViewModel<PickOrderSubstituteItemsPanelModel>
{
    private readonly ItemService _itemService;
    private readonly PickOrderItemService _pickOrderItemService;
    /// <summary>
    /// Collections are replaced with new instances on each load or clear rather than edited in
    /// place.
    /// </summary>
    private ObservableCollection<PickOrderSubstituteItemViewModel> _substituteItems;
    private PickOrderSubstituteItemViewModel _selectedItem;
    private bool _isPartialSubstitution;
    private string? _partialSubstitutionMessage;
    private decimal _pickedQty;
    private ObservableCollection<ShipOrderLinkageViewModel> _linkedShipOrders;
    private decimal _totalOrderedQty;
    private decimal _qtyToBeSubstituted;
    private decimal _remainingQty;
    private ObservableCollection<AllocationBreakdownViewModel> _allocationBreakdown;

    public PickOrderSubstituteItemsPanelViewModel(IValidationManager validationManager, ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        ItemService itemService,
        PickOrderItemService pickOrderItemService)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _itemService = itemService;
        _pickOrderItemService = pickOrderItemService;
    }

    public string? ItemName => Model?.ItemName;
    /// <summary>
    /// Both fall back to 0 when no model is set; SuggestedQty is the base every candidate's
    /// CalculatedQty is scaled from.
    /// </summary>
    public decimal SuggestedQty => Model?.SuggestedQty ?? 0;
    public decimal Price => Model?.Price ?? 0;
    /// <summary>
    /// These values are assigned only inside this class and are published together by
    /// RaisePropertiesChanged at the end of loading or clearing.
    /// </summary>
    public bool IsPartialSubstitution { get => _isPartialSubstitution; private set => _isPartialSubstitution = value; }
    public string? PartialSubstitutionMessage { get => _partialSubstitutionMessage; private set => _partialSubstitutionMessage = value; }
    public decimal PickedQty { get => _pickedQty; private set => _pickedQty = value; }
    public ObservableCollection<ShipOrderLinkageViewModel> LinkedShipOrders { get => _linkedShipOrders; private set => _linkedShipOrders = value; }
    public decimal TotalOrderedQty { get => _totalOrderedQty; private set => _totalOrderedQty = value; }
    public decimal QtyToBeSubstituted { get => _qtyToBeSubstituted; private set => _qtyToBeSubstituted = value; }
    public decimal RemainingQty { get => _remainingQty; private set => _remainingQty = value; }
    public ObservableCollection<AllocationBreakdownViewModel> AllocationBreakdown { get => _allocationBreakdown; private set => _allocationBreakdown = value; }
    /// <summary>
    /// Localized text fragments for the partial-substitution section, looked up from the resource
    /// dictionary on every get.
    /// </summary>
    public string TotalOrderedQtyLabel => Dictionary.l_PartialSubstitutionTotalOrderedQty;
    public string QtyToSubstituteLabel => Dictionary.l_PartialSubstitutionQtyToSubstitute;
    public string RemainingPrefix => Dictionary.m_PartialSubstitutionRemainingPrefix;
    public string RemainingBoldSuffix => Dictionary.m_PartialSubstitutionRemainingBoldPart;
    public string RemainingSuffix => Dictionary.m_PartialSubstitutionRemainingSuffix;
    public string SalesOrderUpdateHeader => Dictionary.l_PartialSubstitutionSalesOrderUpdateHeader;
    public string OriginalLinePrefix => Dictionary.m_PartialSubstitutionOriginalLinePrefix;
    public string OriginalLineBold => Dictionary.m_PartialSubstitutionOriginalLineBold;
    public string OriginalLineSuffix => Dictionary.m_PartialSubstitutionOriginalLineSuffix;
    public string NewLinePrefix => Dictionary.m_PartialSubstitutionNewLinePrefix;
    public string NewLineBold => Dictionary.m_PartialSubstitutionNewLineBold;
    public string NewLineMiddle => Dictionary.m_PartialSubstitutionNewLineMiddle;

    public ObservableCollection<PickOrderSubstituteItemViewModel> SubstituteItems { get => _substituteItems; private set => _substituteItems = value; }

    public PickOrderSubstituteItemViewModel SelectedItem { get => _selectedItem; private set => _selectedItem = value; }

    /// <summary>
    /// Called by a row each time its IsSelected changes.
    /// </summary>
    public void OnItemSelectionChanged(PickOrderSubstituteItemViewModel changedItem)
    {
        // Enforce single selection
        if (changedItem.IsSelected && SubstituteItems != null)
        {
            // Clearing another row re-enters this method with IsSelected false, which skips the
            // loop and only refreshes Save, so the recursion stops after one level; the
            // enumeration holds because only item properties change, not the collection.
            foreach (var otherItem in SubstituteItems.Where(x => x != changedItem && x.IsSelected))
            {
                otherItem.IsSelected = false;
            }
        }

        // Update Save button state
        SaveCommand.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Resets every list to empty and every quantity to zero, then raises change notifications once
    /// for all of them.
    /// </summary>
    protected override void ClearDataInternal()
    {
        SubstituteItems = [];
        LinkedShipOrders = [];
        AllocationBreakdown = [];
        SelectedItem = null;
        IsPartialSubstitution = false;
        PartialSubstitutionMessage = null;
        PickedQty = 0;
        TotalOrderedQty = 0;
        QtyToBeSubstituted = 0;
        RemainingQty = 0;
        RaisePropertiesChanged();
    }

    /// <summary>
    /// Stores the panel input, then rebuilds all displayed state from the services.
    /// </summary>
    protected override async void InitData(PickOrderSubstituteItemsPanelModel param)
    {
        Model = param;

        // The busy indicator is also turned off in finally, so a failing service call does not
        // leave it on.
        Wait(true);
        try
        {
        // Resets the same state as ClearDataInternal except SelectedItem, so values from a
        // previous item are not kept while loading.
        SubstituteItems = [];
        LinkedShipOrders = [];
        AllocationBreakdown = [];
        IsPartialSubstitution = false;
        PartialSubstitutionMessage = null;
        PickedQty = 0;
        TotalOrderedQty = 0;
        QtyToBeSubstituted = 0;
        RemainingQty = 0;

        // Check for partial substitution - use the first result as representative
        var substitutionInfo = (await _pickOrderItemService.GetSubstitutionInfo(Model.PickOrderItemIds))?.FirstOrDefault();
        // A null or non-partial result leaves the partial-substitution section in its reset state
        // with empty lists.
        if (substitutionInfo != null && substitutionInfo.IsPartial)
        {
            IsPartialSubstitution = true;
            PickedQty = substitutionInfo.PickedQty;
            TotalOrderedQty = substitutionInfo.SaleOrderItemOrdered;

            QtyToBeSubstituted = Model.SuggestedQty;

            // For example 12 ordered with 4 to substitute leaves 8.
            RemainingQty = TotalOrderedQty - QtyToBeSubstituted;

            // Map linked ship orders to ViewModels
            if (substitutionInfo.LinkedShipOrders != null)
            {
                // ToList builds the rows once, so the same instances back both LinkedShipOrders
                // and the allocation loop below.
                var shipOrderViewModels = substitutionInfo.LinkedShipOrders.Select(dto =>
                {
                    var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<ShipOrderLinkageViewModel>();
                    viewModel.ShipOrderId = dto.ShipOrderId;
                    viewModel.SONumber = dto.SONumber;
                    viewModel.Qty = dto.Qty;
                    viewModel.IsCurrentPickOrder = dto.IsCurrentPickOrder;
                    viewModel.IsShipped = dto.IsShipped;
                    viewModel.ShippedQty = dto.ShippedQty;
                    viewModel.PickedQty = dto.PickedQty;
                    return viewModel;
                }).ToList();

                LinkedShipOrders = new ObservableCollection<ShipOrderLinkageViewModel>(shipOrderViewModels);

                // Build allocation breakdown showing where ALL sales order items will be distributed
                var allocationItems = new List<AllocationBreakdownViewModel>();

                // Calculate allocation for each ship order
                foreach (var shipOrder in shipOrderViewModels)
                {
                    if (shipOrder.IsCurrentPickOrder)
                    {
                        // For the current pick order, show the qty that is not substituted
                        var remainingForCurrentOrder = shipOrder.Qty - QtyToBeSubstituted;
                        // Example: a current ship order of 10 with 4 to substitute shows 6 staying
                        // here; when the substituted quantity reaches or exceeds the order's
                        // quantity, no row is added for it.
                        if (remainingForCurrentOrder > 0)
                        {
                            var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<AllocationBreakdownViewModel>();
                            viewModel.Qty = remainingForCurrentOrder;
                            viewModel.SONumber = shipOrder.SONumber;
                            viewModel.IsShipped = false; // Not shipped, remains here
                            viewModel.IsCurrentPickOrder = true;
                            allocationItems.Add(viewModel);
                        }
                    }
                    else
                    {
                        var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<AllocationBreakdownViewModel>();
                        // A shipped order with a positive shipped quantity shows what actually
                        // shipped, for example 3 of 5; otherwise the full 5 is shown.
                        viewModel.Qty = shipOrder.IsShipped && shipOrder.ShippedQty > 0 ? shipOrder.ShippedQty : shipOrder.Qty;
                        viewModel.SONumber = shipOrder.SONumber;
                        viewModel.IsShipped = shipOrder.IsShipped;
                        viewModel.IsCurrentPickOrder = false;
                        allocationItems.Add(viewModel);
                    }
                }

                AllocationBreakdown = new ObservableCollection<AllocationBreakdownViewModel>(allocationItems);
            }
        }

        // Candidates are fetched for the item being replaced at the pick order unit-of-measure
        // type and the retail price level, passing the customer id when one is given.
        var response = await _itemService.GetSubstitutedItems(Model.ItemId, true, UnitOfMeasureBusinessObjectType.PickOrder, OMS.Shared.Common.Enums.PriceLevelType.Retail, Model.CustomerId);
        var viewModels = new List<PickOrderSubstituteItemViewModel>();

        // A null response yields an empty list, which keeps Save disabled through CanSave.
        if (response != null)
        {
            foreach (var item in response)
            {
                // Parent, model and total are set before Initialize because Initialize reads Model
                // and TotalQty to compute CalculatedQty.
                var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<PickOrderSubstituteItemViewModel>();
                viewModel.ParentViewModel = this;

                viewModel.Model = item;
                viewModel.TotalQty = Model.SuggestedQty;
                await viewModel.Initialize();
                
                viewModels.Add(viewModel);
            }
        }

        Wait(false);
        // The collection is assigned only after every row has been initialized.
        SubstituteItems = new ObservableCollection<PickOrderSubstituteItemViewModel>(viewModels);

        RaisePropertiesChanged();
        }
        finally
        {
            Wait(false);
        }
    }

    /// <summary>
    /// Returns false for a null or empty list, and otherwise true only when the first selected row
    /// has a substitute item id.
    /// </summary>
    protected override bool CanSave()
    {
        if (SubstituteItems == null || SubstituteItems.Count == 0)
        {
            return false;
        }

        var selectedItem = SubstituteItems.FirstOrDefault(x => x.IsSelected);
        return selectedItem?.SubstituteItemId != null;
    }

    protected override async Task Save()
    {
        var selectedItem = SubstituteItems.FirstOrDefault(x => x.IsSelected);
        // Nothing is sent when no row is selected.
        if (selectedItem == null) return;

        // Stays false when the original price is zero or less, because no confirmation dialog is
        // shown then.
        var useOriginalPrice = false;

        // Price confirmation logic
        if (Model!.Price > 0)
        {
            // A missing substitute price is shown as 0.
            var confirmationInput = new PriceConfirmationInputParam
            {
                CurrentPrice = Model!.Price,
                SubstitutePrice = selectedItem.Price ?? 0
            };

            var response = await new OMS.View.Core.Controls.Dialog.DialogControl<PriceConfirmationResultParam>(
                typeof(OMS.UserControls.Orders.PickOrder.Dialogs.PriceConfirmationDialogControl)).ShowDialog(
                confirmationInput,
                Dictionary.t_PriceConfirmation);

            if (response == null)
            {
                return; // User cancelled
            }

            // Declining the substitute price sets UseOriginalPrice on every line sent below.
            useOriginalPrice = !response.UseSubstitutePrice;
        }

        // One request line per pick order item; all share the selected substitute id, its price (0
        // when missing) and its CalculatedQty.
        var substitutionList = Model!.PickOrderItemIds.Select(id => new SubstitutePickOrderItemModel
        {
            PickOrderItemId = id,
            SubstituteItemId = selectedItem.SubstituteItemId,
            Price = selectedItem.Price.GetValueOrDefault(),
            Qty = selectedItem.CalculatedQty,
            Reason = Dictionary.m_SubstituteItemReasonFromPickOrder,
            UseOriginalPrice = useOriginalPrice
        }).ToList();

        await _pickOrderItemService.SubstituteItems(substitutionList);

        // Runs only after the substitution call completes; an exception from that call skips it.
        await base.Save();
    }
}
