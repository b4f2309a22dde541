/*
 * Loads the suggested replacement lots for one pick order item, checks the user's picks against
 * the picked quantities, and sends the chosen lot swaps to the server. InitData asks
 * PickOrderItemService for suggestions and builds a two-level tree: allocated-lot view models,
 * each holding suggested-lot view models, with every child linked back to its parent. Each change
 * to a suggestion's selection calls back into ValidateLots, which writes ValidationError on each
 * allocated lot and refreshes SaveCommand. CanSave blocks saving while any allocated lot reports
 * an error. Save sends one source-to-target entry per selected suggestion and runs the base save
 * only when FlipAllocation returns true.
 */
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using MireDex.Client.Utils;
using OMS.Models.Shared.PickOrder.Flip;
using OMS.Remote.Services.Orders.PickOrder;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.PickOrder.Edit.DetailedPanels.Models;

namespace OMS.ViewModels.PickOrder.Edit.DetailedPanels;

public class PickOrderFlipLotsPanelViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, IFormBuilderSettingsManager formBuilderSettingsManager, PickOrderItemService pickOrderItemService) : DetailedPanelViewModel<PickOrderFlipLotsPanelModel>(validationManager, viewParams, navigationManager, messenger)
{
    public string? ItemName => Model?.PickOrderItem?.SellingItem?.Name;

    public long? ItemId => Model?.PickOrderItem?.ItemId;

    public bool IsNotReservedItem => Model?.PickOrderItem?.IsNotReservedItem ?? false;

    public int RowNumber => Model?.RowNumber ?? 0;

    /// <summary>
    /// Appends the configured display name for lot numbers. When any part of the settings chain is
    /// null, the interpolation inserts nothing and the title becomes "Flip Allocation " with a
    /// trailing space.
    /// </summary>
    public string Title => $@"Flip Allocation {formBuilderSettingsManager?.FormBuilderSettingsViewModel?.PickOrder?.LotNumber?.DisplayName}";

    private ObservableCollection<PickOrderFlipAllocatedLotViewModel>? _allocatedLots;

    public ObservableCollection<PickOrderFlipAllocatedLotViewModel>? AllocatedLots { get => _allocatedLots; private set { _allocatedLots = value; RaisePropertyChanged(() => AllocatedLots); } }

    private PickOrderFlipAllocatedLotViewModel? _selectedLot;

    public PickOrderFlipAllocatedLotViewModel? SelectedLot { get => _selectedLot; private set { _selectedLot = value; RaisePropertyChanged(() => SelectedLot); } }

    /// <summary>
    /// Sets ValidationError on each allocated lot independently. Lots with no suggestions or no
    /// selected suggestions are cleared. Otherwise three checks run in order, and only the first
    /// failing one sets the message.
    /// </summary>
    public void ValidateLots()
    {
        if (AllocatedLots is null || AllocatedLots.Count is 0)
        {
            return;
        }

        // Lower-cased so it reads naturally inside the sentences below. It falls back to "lot"
        // when the setting is missing or empty.
        var lotName = formBuilderSettingsManager?.FormBuilderSettingsViewModel?.PickOrder?.LotNumber?.DisplayName?.ToLower();

        if (string.IsNullOrEmpty(lotName))
        {
            lotName = "lot";
        }

        foreach (var allocatedLot in AllocatedLots)
        {
            if (allocatedLot.SuggestedLots is null || allocatedLot.SuggestedLots.Count is 0)
            {
                allocatedLot.ValidationError = null;

                continue;
            }

            var selectedSuggestedLots = allocatedLot.SuggestedLots.Where(x =>
                x.Selected).ToList();

            if (!selectedSuggestedLots.Any())
            {
                allocatedLot.ValidationError = null;

                continue;
            }

            // The total of every selected suggestion must cover the allocated lot's pick quantity.
            // Example: pick quantity 10 with selections of 4 and 5 gives 9 < 10, so the lot gets
            // an error.
            if (selectedSuggestedLots.Sum(x => x.LotQty) < allocatedLot.LotQty)
            {
                allocatedLot.ValidationError = $"Sum of selected {lotName}(s) less than sum Pick Qty on {lotName} {allocatedLot.LotName}, and cannot be flipped.";
            }
            else if (selectedSuggestedLots.Where(x => x.OrderId is not null).Sum(x => x.LotQty) > allocatedLot.LotQty && !IsNotReservedItem)
            {
                // Only selections tied to an order (OrderId not null) count toward this upper
                // limit, and the limit is skipped for not-reserved items. Example: pick quantity
                // 10 with order-linked selections of 6 and 6 gives 12 > 10, which is an error
                // unless IsNotReservedItem is true.
                allocatedLot.ValidationError = $"Sum of selected {lotName}(s) more than sum Pick Qty on {lotName} {allocatedLot.LotName}, and cannot be flipped.";
            }
            else
            {
                // Finds every allocated lot for which HasSelectedSuggestedLot returns true for
                // this suggestion. When more than one shares it, the suggestion's quantity must
                // cover their combined pick quantity. Example: a suggestion of 8 shared by lots
                // picking 5 and 4 gives 8 < 9, which is an error.
                foreach (var selectedSuggestedLot in selectedSuggestedLots)
                {
                    var lotViewModels = AllocatedLots.Where(x =>
                        x.HasSelectedSuggestedLot(selectedSuggestedLot)).ToList();

                    if (lotViewModels.Count > 1)
                    {
                        if (selectedSuggestedLot.LotQty < lotViewModels.Sum(x => x.LotQty))
                        {
                            allocatedLot.ValidationError = $"{lotName} {selectedSuggestedLot.LotName} less than sum Pick Qty on {lotName}(s) {string.Join("; ", lotViewModels.Select(x => $"{x.LotName}").Distinct().ToList())}, and cannot be flipped.";

                            // The error is kept by leaving the loop, so no later suggestion can
                            // reset it to null.
                            break;
                        }
                    }

                    // Clearing after each passing suggestion does no harm, because a later failing
                    // suggestion sets the message and breaks out of the loop.
                    allocatedLot.ValidationError = null;
                }
            }

            // Suggestions read their error text from this parent, so each one is told to re-notify
            // its computed properties.
            foreach (var suggestedLot in allocatedLot.SuggestedLots)
            {
                suggestedLot.RaiseValidation();
            }
        }

        // CanSave depends on the errors just written, so the command must re-query it.
        SaveCommand.RaiseCanExecuteChanged();
    }

    protected override void ClearDataInternal()
    {
        // Keeps the property non-null but empty, so CanSave returns false after a clear.
        AllocatedLots = new ObservableCollection<PickOrderFlipAllocatedLotViewModel>();

        RaisePropertiesChanged();
    }

    /// <summary>
    /// Model is assigned first so that ItemId and the other computed properties are available to
    /// the child view models. The empty collection hides the previous item's lots while the service
    /// call is pending. An Id of 0 is sent when there is no pick order item.
    /// </summary>
    protected override async void InitData(PickOrderFlipLotsPanelModel param)
    {
        Model = param;

        Wait(true);

        AllocatedLots = new ObservableCollection<PickOrderFlipAllocatedLotViewModel>();

        var model = await pickOrderItemService.LoadFlipSuggestedLots(Model.PickOrderItem?.Id ?? 0);

        var lotViewModels = new List<PickOrderFlipAllocatedLotViewModel>();

        if (model?.Lots is not null)
        {
            foreach (var allocatedLot in model.Lots)
            {
                // Each child is resolved from the container and linked to its parent, then
                // initialized. Its Model is assigned only after Initialize returns.
                var allocatedLotViewModel = DependencyLocatorBase.DependencyContainer.Resolve<PickOrderFlipAllocatedLotViewModel>();

                allocatedLotViewModel.ParentViewModel = this;
                await allocatedLotViewModel.Initialize();

                allocatedLotViewModel.Model = allocatedLot;

                // Always a non-null collection, even when the server sends no suggestions, so
                // ValidateLots and Save can enumerate it.
                allocatedLotViewModel.SuggestedLots = new ObservableCollection<PickOrderFlipSuggestedLotViewModel>();

                if (allocatedLot.SuggestedLots is not null)
                {
                    foreach (var suggestedLot in allocatedLot.SuggestedLots)
                    {
                        var suggestedLotViewModel = DependencyLocatorBase.DependencyContainer.Resolve<PickOrderFlipSuggestedLotViewModel>();

                        suggestedLotViewModel.ParentViewModel = allocatedLotViewModel;
                        await suggestedLotViewModel.Initialize();

                        suggestedLotViewModel.Model = suggestedLot;

                        allocatedLotViewModel.SuggestedLots.Add(suggestedLotViewModel);
                    }
                }

                lotViewModels.Add(allocatedLotViewModel);
            }
        }

        Wait(false);

        // Children are collected in a local list and published as one new collection. The first
        // lot is selected, or null when the server returned none.
        AllocatedLots = new ObservableCollection<PickOrderFlipAllocatedLotViewModel>(lotViewModels);
        SelectedLot = AllocatedLots.FirstOrDefault();
    }

    /// <summary>
    /// Saving needs at least one allocated lot, and none of them may report HasValidationError.
    /// </summary>
    protected override bool CanSave()
    {
        if (AllocatedLots is null || AllocatedLots.Count is 0)
        {
            return false;
        }

        if (AllocatedLots.Count(x => x.HasValidationError) > 0)
        {
            return false;
        }

        return true;
    }

    protected override async Task Save()
    {
        // Each selected suggested lot takes the place of the allocated lot it is listed under.
        var model = new PickOrderFlipAllocationModel { PickOrderItemId = Model.PickOrderItem?.Id };
        foreach (var allocatedLot in AllocatedLots)
        {
            foreach (var suggestedLot in allocatedLot.SuggestedLots.Where(x => x.Selected))
            {
                model.LotItems.Add(new PickOrderFlipLotAllocationModel { SourceLotId = allocatedLot.Model.Id, TargetLotId = suggestedLot.LotId, OrderId = suggestedLot.OrderId, OrderType = suggestedLot.Model.OrderType, OrderItemId = suggestedLot.OrderItemId });
            }
        }

        // When FlipAllocation returns false, the base save is skipped and the panel stays as it
        // is.
        if (await pickOrderItemService.FlipAllocation(model))
        {
            await base.Save();
        }
    }
}
