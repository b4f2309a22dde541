using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.PurchaseOrders.LinkToClt;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Shared.Common;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.PurchaseOrder.Edit.Panels.LinkToClt;

using Model = PurchaseOrderLinkToCltModel;

/// <summary>
/// Represents the view model for the purchase order link to clt panel.
/// </summary>
public class PurchaseOrderLinkToCltViewModel : DetailedPanelViewModel<PurchaseOrderLinkToCltModel>
{
    #region Binding Properties

    public SimpleAsyncDelegateCommand SkipCommand =>
        GetAsyncCommand(() => SkipCommand, Skip);

    /// <summary>
    /// Gets or sets the parent view model.
    /// </summary>
    public PurchaseOrderViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<PurchaseOrderViewModel>(value);
    }

    /// <summary>
    /// Gets the list of items.
    /// </summary>
    public IList<PurchaseOrderLinkToCltItemViewModel> Items
    {
        get => _items;
        private set
        {
            _items = value;
            RaisePropertyChanged(() => Items);
        }
    }

    /// <summary>
    /// Gets a value indicating whether all items are selected.
    /// </summary>
    public bool SelectAll => _selectAll;

    /// <summary>
    /// Checks the select all state.
    /// </summary>
    public void CheckSelectAll()
    {
        _selectAll = Items.All(x => x.Selected);
        RaisePropertyChanged(() => SelectAll);

        // Select-all state can affect which commands are enabled, so their CanExecute is
        // re-queried.
        RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Changes the orders for the specified view model.
    /// </summary>
    /// <param name="viewModel">The view model.</param>
    public void ChangeItemOrders(PurchaseOrderLinkToCltItemViewModel viewModel)
    {
        // Clearing one line's load is not copied to the others; only a real pick is copied.
        if (viewModel.Order == null)
            return;

        // The selection is snapshotted with ToList, so the selected set stays fixed while models
        // are being rewritten.
        foreach (var item in Items.Where(x => x.Selected).ToList())
        {
            var model = item.Model;
            // Each line gets its own copy holding only Id and Name, so the lines never share one
            // order instance.
            model.Order = new()
            {
                Id = viewModel.Order.Id,
                Name = viewModel.Order.Name,
            };
            // The model is written directly, so this refresh is needed for the bindings to show
            // the new Order.
            item.RaisePropertiesChanged();
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Initializes a new instance of the <see cref="PurchaseOrderLinkToCltViewModel"/> class.
    /// </summary>
    /// <param name="validationManager">The validation manager.</param>
    /// <param name="viewParams">The view parameters.</param>
    /// <param name="navigationManager">The navigation manager.</param>
    /// <param name="messenger">The messenger.</param>
    public PurchaseOrderLinkToCltViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger) :
        base(validationManager, viewParams, navigationManager, messenger)
    {
    }

    /// <summary>
    /// Clears the data internally.
    /// </summary>
    protected override void ClearDataInternal()
    {
        Items = new List<PurchaseOrderLinkToCltItemViewModel>();
    }

    /// <summary>
    /// Initializes the data with the specified parameter.
    /// </summary>
    /// <param name="param">The parameter.</param>
    protected override void InitData(Model param)
    {
        Model = param;

        if (Model.Items?.Count > 0)
        {
            // Only lines with a positive LinkToCltQty are offered; when Model.Items is null or
            // empty, Items keeps whatever ClearDataInternal set.
            Items = Model.Items
                .Where(x => x.LinkToCltQty > 0)
                .Select(x =>
                {
                    // Each line is resolved from the container so that its
                    // ContainerLoadOrderService is injected.
                    var result = DependencyLocatorBase.Resolve<PurchaseOrderLinkToCltItemViewModel>();
                    result.Model = x;
                    result.ParentViewModel = this;
                    return result;
                })
                .ToList();
        }
    }

    /// <summary>
    /// Saves the purchase order link to CLT.
    /// </summary>
    protected override async Task Save()
    {
        // FromSave and the linked lines are captured before base.Save, so they are still available
        // afterwards to hand to the parent order.
        var fromSave=Model.FromSave;
        // Only lines with a chosen load are passed back; unlinked lines are dropped.
        var items = Items.Where(x => x.Order != null).Select(x => x.Model).ToList();
        await base.Save();

        await ParentViewModel.ApplyLinkToClt(items, fromSave);
    }

    #endregion

    #region Private Methods
    private async Task Skip()
    {
         var fromSave=Model.FromSave;
        await base.Save();

        // Skipping passes null, not an empty list, so the parent order receives no linked lines.
        await ParentViewModel.ApplyLinkToClt(null,fromSave);
    }
    #endregion

    #region Variables

    private WeakReferenceEx<PurchaseOrderViewModel> _parentViewModel;
    private IList<PurchaseOrderLinkToCltItemViewModel> _items;
    private bool _selectAll;

    #endregion
}
