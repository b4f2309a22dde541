/*
 * Drives the customer price editor opened from a quote request or a sale order. The navigation
 * parameter picks which id is loaded and which service calls are used. Initialization fetches the
 * price model and wraps each item in a list item view model. It also groups items that have a
 * vendor by vendor, so a vendor margin can be pushed down to that vendor's items. Selecting an
 * item reloads ItemVendors asynchronously and drops results that arrive after the selection moved
 * on. Save and approve both confirm with the user, send the rate of every item in Items, then
 * reset, reinitialize and close the window.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using DevExpress.Data;
using MoreLinq;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Quoting.Models.CustomerPrice;
using OMS.Quoting.Navigation.Models;
using OMS.Quoting.Services;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using SimpleInjector;

namespace OMS.Quoting.ViewModels.CustomerPrice
{
    public class CustomerPriceEditViewModel : EditViewModel<Models.CustomerPrice.CustomerPriceModel>
    {
        private readonly QuotingService _service;
        private readonly MessageDialog _messageDialog;

        private CustomerPriceListItemViewModel _selectedItem;
        private ObservableCollection<CustomerPriceListItemViewModel> _items;
        private ObservableCollection<CustomerPriceListItemViewModel> _itemVendors;
        private IList<VendorItemsModelViewModel> _vendorItems;
        /// <summary>
        /// Set in InitViewParamsInternal. Later code reads it without a null check, so it must be
        /// set before initialization or selection runs.
        /// </summary>
        private CustomerPriceNavigationModel _customerPriceNavigationModel;
        /// <summary>
        /// Editor-wide margin. Setting it overwrites Margin on every entry of Items, and each entry
        /// then recomputes its own rate.
        /// </summary>
        private decimal? _margin;

        public CustomerPriceEditViewModel(IValidationManager validationManager, ViewParams viewParams,
            NavigationManager navigationManager, Messenger messenger,
            QuotingService service, MessageDialog messageDialog) : base(validationManager, viewParams,
            navigationManager, messenger)
        {
            _service = service;
            _messageDialog = messageDialog;
        }

        #region Commands

        public AsyncDelegateCommand<BaseChildControl> ApproveQuoteCommand => GetAsyncCommand(() => ApproveQuoteCommand,
            ApproveQuote);

        public AsyncDelegateCommand<BaseChildControl> SaveQuoteCommand => GetAsyncCommand(() => SaveQuoteCommand,
            SaveQuote);

        public DelegateCommand DefaultCommand => GetCommand<BaseChildControl>(() => DefaultCommand, DefaultMargins);
        #endregion

        #region Properties

        public CustomerPriceListItemViewModel SelectedItem
        {
            get => _selectedItem;
            set
            {
                if (SetProperty(() => SelectedItem, ref _selectedItem, value))
                {
                    // Marks the newly selected item. The previously selected item is not unmarked
                    // here.
                    SelectedItem.IsSelected = true;
                    // Cleared before the asynchronous load starts, so the previous item's entries
                    // do not stay visible while the new ones load.
                    ItemVendors.Clear();
                    // Not awaited: the load finishes later and reports its own failures through
                    // the message dialog.
                    SearchCustomerPriceItemsByItemId();
                    RaiseCanExecuteChanged();
                }
            }
        }

        public decimal? Margin
        {
            get => _margin;
            set
            {
                if (SetProperty(() => Margin, ref _margin, value))
                {
                    // Each item's Margin setter recalculates its rate from its own cost.
                    Items.ForEach(c => c.Margin = value);
                }
            }
        }
        public ICollectionView ItemsView { get; private set; }
        public ObservableCollection<CustomerPriceListItemViewModel> Items
        {
            get => _items;
            set => SetProperty(() => Items, ref _items, value);
        }

        public ObservableCollection<CustomerPriceListItemViewModel> ItemVendors
        {
            get => _itemVendors;
            set => SetProperty(() => ItemVendors, ref _itemVendors, value);
        }

        public string CustomerName => Model.CustomerName;
        public string SaleOrderEmail => Model.SaleOrderEmail;
        public bool IsApprovedByCustomer => Model.IsApprovedByCustomer;
        public bool RequireCustomerAcknowledgment => Model.RequireCustomerAcknowledgment;
        public bool CanProcessSaleOrder => Model.CanProcessSaleOrder;
        public bool AllItemsInQuoting => Model.AllItemsInQuoting;

        public IList<VendorItemsModelViewModel> VendorItems => _vendorItems;

        public BusinessObjectType BusinessObjectType { get; set; }

        #endregion

        #region Initializers

        protected override void InitViewParamsInternal()
        {
            // Reads the navigation model passed under the "Id" key.
            _customerPriceNavigationModel = ViewParams.Get<CustomerPriceNavigationModel>("Id");
            BusinessObjectType = _customerPriceNavigationModel.From;
            // Any other origin leaves Id untouched, and initialization loads nothing unless Id is
            // already set.
            if(_customerPriceNavigationModel.From == BusinessObjectType.QuoteRequest)
            {
                Id = _customerPriceNavigationModel.TenderOrderId;
            }
            else if(_customerPriceNavigationModel.From == BusinessObjectType.SaleOrder)
            {
                Id = _customerPriceNavigationModel.SaleOrderId;
            }
        }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();
            // Wait is switched off again in the finally block, also when a service call throws.
            Wait();
            try
            {
            // Fresh collections are built on every initialization, including the one that runs
            // after a save or approval.
            Items = new ObservableCollection<CustomerPriceListItemViewModel>();
            ItemVendors = new();

            if(Id != null)
            {
                if(BusinessObjectType == BusinessObjectType.QuoteRequest)
                {
                    var customerPrice = await _service.GetCustomerPriceByQuoteRequestId(Id.Value);
                    Model = customerPrice;
                    MapCustomerPriceItemToViewModel(Model.Items, Items);
                    ItemsView = CollectionViewSource.GetDefaultView(Items);
                    // Only the quote-request path filters the view. Items with no vendor or with
                    // vendor 0 stay in Items, and are still saved, but are hidden from the grid.
                    ItemsView.Filter = c =>
                    {
                        var item = (CustomerPriceListItemViewModel)c;
                        return item.VendorId.HasValue && item.VendorId != 0;
                    };
                    // Picks the first item the filter shows. Setting SelectedItem starts the
                    // vendor load for it.
                    SelectedItem = Items.FirstOrDefault(c => c.VendorId.HasValue && c.VendorId != 0);
                }
                else if(BusinessObjectType == BusinessObjectType.SaleOrder)
                {
                    var customerPrice = await _service
                        .GetCustomerPriceBySaleOrder(Id.Value,
                            _customerPriceNavigationModel.SaleOrderItems.Select(x => x.Id.Value).ToArray());
                    Model = customerPrice;
                    MapCustomerPriceItemToViewModel(Model.Items, Items);
                    ItemsView = CollectionViewSource.GetDefaultView(Items);
                    SelectedItem = Items.FirstOrDefault();
                }

                // Groups vendored items for both origins. For example, items with vendors 5, 5 and
                // 7 give two entries, vendor 5 holding two items. Each group's name is taken from
                // its first item.
                _vendorItems = new List<VendorItemsModelViewModel>();
                foreach(var groupByVendor in Items.Where(c => c.VendorId.HasValue && c.VendorId != 0).GroupBy(x => x.VendorId))
                {
                    var vendorItem = DependencyLocatorBase.DependencyContainer.Resolve<VendorItemsModelViewModel>();
                    vendorItem.Model = new VendorItemsModel(groupByVendor.Key, groupByVendor.First().VendorName);
                    vendorItem.PriceList = groupByVendor.ToList();
                    _vendorItems.Add(vendorItem);
                }

                // ItemsView and VendorItems raise no notification when assigned, so the view is
                // told here.
                RaisePropertyChanged(() => VendorItems);
                RaisePropertyChanged(() => ItemsView);
            }
            }
            finally
            {
                Wait(false);
            }
            return true;
        }

        private async Task<bool> ApproveQuote(BaseChildControl window)
        {
            // Anything but Yes returns false without calling the service.
            var response = _messageDialog.Show(Dictionary.m_SureSetCustomerPrice,
                Dictionary.t_CustomerPrice, MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes;

            if(!response)
            {
                return false;
            }

            var result = await _service.ApproveCustomerPrice(GetSaveModel());

            // The result carries no status: a failed call surfaces as an error of the service call.
            if(result != null)
            {
                // Replaces the model with one carrying only its Id. Initialization then reloads
                // everything from the service before the window closes.
                Model = new Models.CustomerPrice.CustomerPriceModel { Id = Model.Id };
                await Initialize();
                NavigationManager.CloseWindow(window, new CloseParameter());
                return true;
            }

            return false;
        }

        private void MapCustomerPriceItemToViewModel(IList<CustomerPriceItemModel> fromList,
            ObservableCollection<CustomerPriceListItemViewModel> toList)
        {
            foreach(var model in fromList)
            {
                // The sale order item with the same ItemId, if any. It is null when the navigation
                // carried no sale order items.
                var navigationRate =
                    _customerPriceNavigationModel.SaleOrderItems?.FirstOrDefault(x => x.ItemId == model.ItemId);

                var item = DependencyLocatorBase.DependencyContainer.Resolve<CustomerPriceListItemViewModel>();
                item.Model = model;
                item.ParentViewModel = this;
                // Started without awaiting. The item's own initialization derives a rate from its
                // cost and margin.
                item.Initialize().Forget();

                toList.Add(item);

                if(navigationRate != null)
                {
                    // Because the rates are nullable, default here means null, so a zero rate
                    // still counts. The navigation rate is applied first and a stored custom rate
                    // then overrides it: with 12 and 15 the item ends at 15.
                    if(navigationRate.Rate != default)
                    {
                        item.Rate = navigationRate.Rate.Value;
                        // The Rate setter recalculates margin only when the value changes. This
                        // call also covers a rate equal to the current one.
                        item.RecalculateMargin();
                    }
                }
                if(model.CustomerCustomRate != default)
                {
                    item.Rate = model.CustomerCustomRate.Value;
                    item.RecalculateMargin();
                }
            }
        }

        private async void SearchCustomerPriceItemsByItemId()
        {
            // Captured so that, after each await, the result can be checked against the current
            // selection.
            var selectedItem = SelectedItem;
            try
            {
            if(_customerPriceNavigationModel.From == BusinessObjectType.QuoteRequest)
            {
                var data = await _service.GetCustomerPriceItemsByItemId(selectedItem.Model.ItemId.Value, Id.Value,
                    selectedItem.Model.SaleOrderItemId);

                // The user picked another item while the call was running, so this result is
                // dropped.
                if(!ReferenceEquals(selectedItem, SelectedItem))
                {
                    return;
                }

                MapCustomerPriceItemToViewModel(data, ItemVendors);
                // Only the quote-request path appends the selected item itself after the fetched
                // entries.
                ItemVendors.Add(SelectedItem);
            }
            else if(_customerPriceNavigationModel.From == BusinessObjectType.SaleOrder)
            {
                var data = await _service.GetCustomerPriceItemsByItemIdSaleOrderId(selectedItem.Model.ItemId.Value, Id.Value);

                if(!ReferenceEquals(selectedItem, SelectedItem))
                {
                    return;
                }

                MapCustomerPriceItemToViewModel(data, ItemVendors);
            }
            }
            catch(Exception ex)
            {
                // Catches every failure of the load, because an async void method has no caller to
                // pass it to.
                _messageDialog.Show(ex);
            }
        }

        private async Task<bool> SaveQuote(BaseChildControl window)
        {
            var response = _messageDialog.Show(Dictionary.m_SureSetCustomerPrice,
                Dictionary.t_CustomerPrice, MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes;

            if(!response)
            {
                return false;
            }

            var result = await _service.SaveCustomerPrice(GetSaveModel());

            // The result carries no status: a failed call surfaces as an error of the service call.
            if(result != null)
            {
                Model = new Models.CustomerPrice.CustomerPriceModel { Id = Model.Id };
                await Initialize();
                NavigationManager.CloseWindow(window, new CloseParameter());
                return true;
            }

            return false;
        }

        private ApproveCustomerPriceSaveModel GetSaveModel()
        {
            // Both ids receive the same Id, and a missing Id becomes 0. Which of the two ids
            // applies follows from the origin the editor was opened from.
            return new ApproveCustomerPriceSaveModel
            {
                QuoteRequestId = Id.GetValueOrDefault(),
                SaleOrderId = Id.GetValueOrDefault(),
                Items = Items.Select(Map).ToArray(),
            };
        }

        /// <summary>
        /// Each entry sends the item's ids and the Rate the user sees. Margin is not sent.
        /// </summary>
        private ApproveCustomerPriceItemSaveModel Map(CustomerPriceListItemViewModel viewModel)
        {
            return new ApproveCustomerPriceItemSaveModel
            {
                QuoteRequestItemId = viewModel.Model.Id.Value,
                SaleOrderItemId = viewModel.Model.SaleOrderItemId,
                CustomerRate = viewModel.Rate,
            };
        }

        /// <summary>
        /// First clears every vendor margin, which also sets its items' margins to null. Then each
        /// item takes its default margin and recomputes its rate.
        /// </summary>
        private void DefaultMargins(BaseChildControl control)
        {
            foreach(var vendor in VendorItems)
            {
                vendor.Margin = null;
            }
            foreach(var item in Items)
            {
                item.DefaultMargin();
            }
        }
        #endregion
    }
}
