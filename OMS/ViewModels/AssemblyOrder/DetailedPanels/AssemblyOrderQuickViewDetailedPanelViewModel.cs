/*
 * Quick-view side panel for one assembly order: it shows the order's header fields, notes and
 * attachments, and a flat list of row view models built from the order lines. InitData builds that
 * list as group rows, group sub-item rows and footer rows. It then folds lines that reference
 * another line into their parent's rate, removes them, and recomputes row numbers and the total. A
 * full save runs on Save, a quick save on notes saving, and both are gated by validation. Rows are
 * resolved from the dependency container and given their line model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.AssemblyOrder;
using OMS.Domain.Models.Note;
using OMS.Remote.Services.Orders;
using OMS.ViewModels.AssemblyOrder.Edit;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models.Order;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.AssemblyOrder.DetailedPanels
{
    public partial class AssemblyOrderQuickViewDetailedPanelViewModel : QuickViewAttachmentsPanelViewModel<AssemblyOrderModel>
    {
        private readonly AssemblyOrderService _assemblyOrderService;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly IUpdateOrderItemRowNumberHelper _updateOrderItemRowNumberHelper;
        private readonly ISendNotificationManager _sendNotificationManager;
        /// <summary>
        /// Rebuilt on each InitData; exposed through OrderItems.
        /// </summary>
        private ObservableRangeCollection<AssemblyOrderItemViewModel> _orderItems;

        public AssemblyOrderQuickViewDetailedPanelViewModel(IValidationManager validationManager, ViewParams viewParams, 
					NavigationManager navigationManager, Messenger messenger, 
					AssemblyOrderService assemblyOrderService, 
					ITransactionNavigationHelper transactionNavigationHelper, 
					IUpdateOrderItemRowNumberHelper updateOrderItemRowNumberHelper,
					ISendNotificationManager sendNotificationManager,
					AttachFilesListViewModel attachFilesListViewModel) 
					: base(validationManager, viewParams, navigationManager, messenger, attachFilesListViewModel)
        {
            _assemblyOrderService = assemblyOrderService;
            _transactionNavigationHelper = transactionNavigationHelper;
            _updateOrderItemRowNumberHelper = updateOrderItemRowNumberHelper;
            _sendNotificationManager = sendNotificationManager;
        }

        public DelegateCommand OpenOrderCommand => GetCommand(() => OpenOrderCommand, OpenOrder);
        public SimpleAsyncDelegateCommand SaveOrderNotesCommand => GetAsyncCommand(() => SaveOrderNotesCommand, SaveOrderNotes);

        public string TitleNumber => Model?.Number;
        public string WarehouseName => Model?.Warehouse?.Name;
        public DateTime? OrderDate => Model?.AssemblyOrderDate;
        public DateTime? DueDate => Model?.DueDate;

        public ObservableRangeCollection<AssemblyOrderItemViewModel> OrderItems => _orderItems;
        public ObservableCollection<OrderNoteModel> Notes => Model?.Notes;
        public decimal Total => Model?.Total ?? 0m;
        

        /// <summary>
        /// After the base copy, a success notification confirms that the order number was copied.
        /// </summary>
        public override void CopyTitle(string text)
        {
            base.CopyTitle(text);
            _sendNotificationManager.Success(Resources.Dictionary.m_OrderNumberWasCopied);
        }

        /// <summary>
        /// Ties the attachment list to this assembly order by source type and the order's Id.
        /// </summary>
        protected override Shared.Common.Enums.Storage.StorageSourceType AttachmentsSourceType => Shared.Common.Enums.Storage.StorageSourceType.AssemblyOrder;
        protected override long? AttachmentsSourceId => Model?.Id;

        protected override async Task InitData(object param)
        {
            // The list is seeded with a group row for each group line, or left empty when the
            // order has no lines.
            _orderItems = Model.OrderItems != null ? new ObservableRangeCollection<AssemblyOrderItemViewModel>(Model.OrderItems.Where(x => x.OrderItemGroupMode == OrderItemGroupMode.ItemGroup).Select(x => CreateItem<AssemblyOrderGroupItemViewModel>(x))) : new ObservableRangeCollection<AssemblyOrderItemViewModel>();
            var itemsToRemove = new List<AssemblyOrderItemViewModel>();
            // For each group line, the loop appends a group row. It then checks each non-group
            // line: when no sub-item row with that line's GroupId exists yet, it appends an
            // initialized group row over the line whose Id equals that GroupId. The group ends
            // with a footer row.
            foreach (var item in Model.OrderItems.Where(x => x.OrderItemGroupMode == OrderItemGroupMode.ItemGroup))
            {
	            var group = CreateItem<AssemblyOrderGroupItemViewModel>(item);
	            _orderItems.Add(group);
	            foreach (var subItem in Model.OrderItems.Where(x => x.OrderItemGroupMode != OrderItemGroupMode.ItemGroup))
	            {
		            var orderSubItemViewModel = CreateItem<AssemblyOrderGroupSubItemViewModel>(subItem);
		            if (!_orderItems.Any(x => x is AssemblyOrderGroupSubItemViewModel subItem && subItem.Model.GroupId == orderSubItemViewModel.Model.GroupId))
		            {
			            // Expects some row whose line Id equals the sub-item's GroupId.
			            var groupItemViewModel = await ToAssemblyOrderItem((AssemblyOrderItemModel)_orderItems.FirstOrDefault(x => x.Model.Id == orderSubItemViewModel.Model.GroupId)!.Model, true);
			            _orderItems.Add(groupItemViewModel);
		            }
	            }
	            var footer = CreateItem<AssemblyOrderGroupItemFooterViewModel>(AssemblyOrderFooter.Create(item));
	            // The footer gets the group line's GroupId so it sits with its group.
	            footer.GroupId = item.GroupId;
	            _orderItems.Add(footer);
            }

            // Collects lines whose ReferenceItemId points to another line of this order; they are
            // removed in one RemoveRange after the loop.
            foreach (var orderItem in _orderItems.Where(x => x.Model.ReferenceItemId.HasValue &&
                                                                 Model.OrderItems.Any(item =>
                                                                     item.Id == x.Model.ReferenceItemId)).ToList())
            {
                itemsToRemove.Add(orderItem);
                var parent =
                    Model.OrderItems.First(x => x.Id == orderItem.Model.ReferenceItemId);
                var parentUnit = (int)parent.Unit;
                // Rates are split by the parent's unit. For example, OriginalRate 120, CostedRate
                // 90 and a parent Unit of 12 give a rate of 10 and a cost of 7.5.
                var originalRate = orderItem.Model.OriginalRate / parentUnit;
                var costedRate = orderItem.Model.CostedRate / parentUnit;
                var setRateViewModel = new SetRateViewModel
                {
                    Rate = originalRate,
                    Cost = costedRate,
                    CostedQty = orderItem.Model.CostedQuantity,
                };
                // The rate goes to the row holding the same parent line object.
                await _orderItems.First(x => x.Model == parent).SetRate(setRateViewModel);
            }
			
            _orderItems.RemoveRange(itemsToRemove);
            // Row numbers are computed after the removal, so removed lines take no number.
            UpdateRowNumbers();
            // This runs last, so the total reflects the final list.
            CalculateTotalAmount();
        }

        protected override void ClearDataInternal()
        {
        }
        
        protected override async Task Save()
        {
	        // A failed check stops the save without a message from this method.
	        if (!await ValidateOrder())
	        {
		        return;
	        }

	        // Full save; the panel closes when it succeeds.
	        await TryToExecuteMethodBeforeSaveAction(() => true, null, true);
        }

        private void OpenOrder()
        {
            // Opens the full order screen, then closes this panel.
            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.AssemblyOrder, Model.Id);
            ClosePanel();
        }
        
        private async Task SaveOrderNotes()
        {
	        if (!await ValidateOrder())
	        {
		        return;
	        }

	        // Passing skip flags routes the save to the quick save, so notes are stored without a
	        // full save; the panel stays open.
	        await TryToExecuteMethodBeforeSaveAction(() => true, new BusinessLogicParams
	        {
		        SkipAssemblyOrderCost = true,
		        SkipItemReleasing = true,
		        SkipFinancialStockSync = true,
		        SkipQuantityHold = true,
		        SkipQuantityOnOrderUpdate = true
	        });
        }
        
        private void UpdateRowNumbers()
        {
	        // Every row, including footers, is passed to the numbering helper.
	        _updateOrderItemRowNumberHelper.Recalculate(OrderItems.Cast<IOrderItemRowNumber>().ToList());
        }

        private void CalculateTotalAmount()
        {
	        // Only group rows count, so footer and sub-item rows are not added twice. For example,
	        // groups of 100 and 50 give 150.
	        Model.Total = OrderItems.Where(x => x is AssemblyOrderGroupItemViewModel).Sum(x => x.Amount);
        }
    
        /// <summary>
        /// A row view model from the container over the given line.
        /// </summary>
        private static TViewModel CreateItem<TViewModel>(AssemblyOrderItemModel model) where TViewModel : AssemblyOrderItemViewModel
        {
	        // A fresh row comes from the container on every call.
	        var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<TViewModel>();
	        viewModel.Model = model;
	        return viewModel;
        }

        /// <summary>
        /// The row of a line: a group header row for a group line, a group sub-item row otherwise;
        /// the row is initialized before it is returned.
        /// </summary>
        private async Task<AssemblyOrderItemViewModel> ToAssemblyOrderItem(AssemblyOrderItemModel model, bool isGroup)
        {
	        AssemblyOrderItemViewModel viewModel = isGroup
		        ? CreateItem<AssemblyOrderGroupItemViewModel>(model)
		        : CreateItem<AssemblyOrderGroupSubItemViewModel>(model);
	        await viewModel.Initialize();
	        return viewModel;
        }

        /// <summary>
        /// Validates the panel; false when the order is missing or has validation errors.
        /// </summary>
        private Task<bool> ValidateOrder()
        {
	        if (Model == null)
	        {
		        return Task.FromResult(false);
	        }

	        Validate();
	        return Task.FromResult(!HasErrors);
        }

        /// <summary>
        /// Saves the order when the check passes. A change that names the business steps to skip
        /// (a notes change) goes through the quick save, which sends the order without actions;
        /// otherwise the order is saved in full. After a save the panel reports it and, when asked,
        /// closes.
        /// </summary>
        private async Task<bool> TryToExecuteMethodBeforeSaveAction(Func<bool> canExecute, BusinessLogicParams businessLogicParams, bool closePanel = false)
        {
	        if (!canExecute())
	        {
		        return false;
	        }

	        var saved = businessLogicParams != null
		        ? await _assemblyOrderService.QuickSave(Model)
		        : await _assemblyOrderService.Save(Model, new List<OMS.Models.Shared.ActionModel>());
	        if (!saved)
	        {
		        return false;
	        }

	        InvokeSaved();
	        if (closePanel)
	        {
		        ClosePanel();
	        }

	        return true;
        }
    }
}
