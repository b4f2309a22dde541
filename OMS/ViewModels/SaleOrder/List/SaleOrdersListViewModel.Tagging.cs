/*
 * Turns sale-order search results into row view models, resets every list filter, and reloads the
 * status, bucket, label, tag and attention-needed counters against the shared Filter. ClearFilter
 * resets the filter fields, then applies the sales-rep restrictions, then searches again.
 * RefreshCounters sets flags on Filter before asking the service for counters, then refreshes
 * label, tag and reason counters. Tag assignment flows from BulkAssignTag or AssignTagToRow
 * through AssignTagInternal into AssignTagToIds, which passes input to the dialog through
 * ViewParams, saves the chosen tag and then reloads tag counters and rows. Marking attention
 * needed follows the same pattern: dialog or service call, then reload of reasons and rows.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using DevExpress.XtraReports.UI;
using MoreLinq;
using OMS.Domain.Models;
using OMS.Domain.Models.Address;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Vendor;
using OMS.ECommerce.Models.Channel;
using OMS.Helpers;
using OMS.Helpers.Security;
using OMS.Measurements;
using OMS.Models.Schedule;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Dictionaries.Shipment;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Enums.UserTask;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.PaymentTerm;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.Security;
using OMS.Models.Shared.UserTask;
using OMS.Models.Shared.Warehouse;
using OMS.Quoting.Models;
using OMS.Quoting.Models.Enums;
using OMS.Resources;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Locators;
using Microsoft.VisualStudio.Threading;
using CustomerService = OMS.Remote.Services.Customer.CustomerService;
using OMS.Remote.Services.Customer;
using OMS.Utils;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.UserTask;
using CustomersServices = OMS.Remote.Services.Customer;
using OMS.Shared.Common.Helpers;
using OMS.Domain.Models.Customer;
using OMS.Models.Shared.ShipOrder;
using OMS.Domain.Models.DocumentTags;
using OMS.Models.Shared.DocumentTag;
using OMS.UserControls.DocumentTags.Dialogs;
using OMS.UserControls.Dialogs;
using OMS.View.Core.Controls.Dialog;

namespace OMS.ViewModels.SaleOrder.List
{
    public partial class SaleOrdersListViewModel : SelectableListViewModel<OMS.Domain.Models.SaleOrders.SaleOrderListItemModel, SaleOrderFilter, SaleOrderListItemViewModel>, IListViewModelWithStatuses
    {
        #region Методы
        /// <summary>
        /// Fills the display strings for hold reasons on each model, then wraps each model in a new
        /// row view model resolved from the container, linked back to this list.
        /// </summary>
        protected override IEnumerable<SaleOrderListItemViewModel> MapSearchResultToItems(IEnumerable<OMS.Domain.Models.SaleOrders.SaleOrderListItemModel> items)
        {
            var itemsVM = new List<SaleOrderListItemViewModel>();
            foreach (var item in items)
            {
                // The original hold reason text is filled for every item, whatever its current
                // hold status.
                item.OriginalHoldOnReasonStr = item.OriginalHoldOnReason.GetEnumFlagDescription();
                // Precedence is the order's own reason, then the linked ship order's reason, then
                // the text for None; for example, an order that is not on hold but has
                // HasHoldOnShipOrders set and a linked reason shows that ship order reason.
                if (item.HoldOnStatus == HoldOnStatus.OnHold && item.HoldOnReason != OrderHoldOnReason.None)
                {
                    item.HoldOnReasonStr = item.HoldOnReason.GetEnumFlagDescription();
                }
                else if (item.HasHoldOnShipOrders && item.LinkedShipOrderHoldOnReason.HasValue)
                {
                    item.HoldOnReasonStr = item.LinkedShipOrderHoldOnReason.Value.GetEnumFlagDescription();
                }
                else
                {
                    item.HoldOnReasonStr = OrderHoldOnReason.None.GetEnumFlagDescription();
                }

                // A fresh row instance is resolved for every item, and its Model, Id and parent
                // are set before it is added.
                var itemVM = DependencyLocatorBase.DependencyContainer.Resolve<SaleOrderListItemViewModel>();
                itemVM.Model = item;
                itemVM.Id = item.Id;
                itemVM.ParentViewModel = this;
                itemsVM.Add(itemVM);
            }

            return itemsVM;
        }
        private void ApplySalesRepRestrictions()
        {
            // The restriction is resolved from the current security manager on each call, so it
            // reflects the user's present rights.
            var restriction = _salesRepFilterRestrictionHelper.Resolve(_securityManager);
            // Only when the alternate sales rep is restricted is the selection overwritten with
            // the enforced subset of AltSalesReps; otherwise the current selection is kept.
            if (restriction.RestrictAltSalesRep)
            {
                SelectedAltSalesReps =
                    new ObservableRangeCollection<SalesRepresentativeDto>(
                        restriction.EnforcedAltSelection(AltSalesReps));
            }

            // The editability flag is set in every case, restricted or not.
            CanChangeAltSalesRepFilter = restriction.CanChangeAltSalesRep;
        }

        protected override async Task ClearFilter()
        {
            // Only the date range of the active tab is cleared; the Closed tab and the other tabs
            // keep separate ranges.
            if (SelectedTab == SaleOrderListTab.Closed)
                _closedOrderDateRange = new DateRange();
            else
                _otherOrderDateRange = new DateRange();

            // The backing field was assigned directly, so the change of OrderDateRange has to be
            // raised by hand.
            RaisePropertyChanged(nameof(OrderDateRange));

            CreateDateRange = new DateRange();
            CancelDateRange = new DateRange();

            SearchItemViewModel.Clear();

            OrderNumber = null;
            SelectedCustomer = null;
            CustomerPO = null;
            ShipTo = null;
            TrackingNumber = null;
            SelectedZones = new List<NameDto>();
            ClearShipOrderSchedulingBucketSelection();
            SelectedChannels = new List<ECommerceChannelListItemDto>();
            ExcludeWholesale = false;
            TotalCOGS = decimal.Zero;
            TotalNetPercent = decimal.Zero;
            TotalNetValue = decimal.Zero;
            SelectedCustomerTypes = new ObservableRangeCollection<CustomerTypeDto>();
            SelectedSalesReps = new ObservableRangeCollection<SalesRepresentativeDto>();
            HoldOrder = false;
            // Users who hold the ExcludeEcommerceChannel role get false here; all other users get
            // true.
            ExcludeChannels = !_securityManager.CurrentUser.Roles.Contains(UserRoles.ExcludeEcommerceChannel);

            // Selected labels are unticked through SetSelectionInternal, and the all-labels flag
            // is set through its backing field with a manual notification.
            RequestLabels?.Where(x => x.Selected).ForEach(x => x.SetSelectionInternal(false));
            _allLabelsSelected = false;
            RaisePropertyChanged(nameof(AllLabelsSelected));

            _allInventoryStatusesSelected = true;
            RaisePropertyChanged(nameof(AllInventoryStatusesSelected));

            // The alternate reps are emptied here and the restriction at the end puts back any
            // enforced selection, so ApplySalesRepRestrictions has to run after this line.
            SelectedAltSalesReps = new ObservableRangeCollection<SalesRepresentativeDto>();
            AgeFrom = null;
            AgeTo = null;

            // The warehouse choice is reset only for users with the Warehouse role; other users
            // keep their warehouse.
            if (_securityManager.CurrentUser.Roles.Contains(UserRoles.Warehouse))
            {
                SelectedWarehouse = null;
            }

            ClearExtendedFilter();
            // The backing field is set so no setter logic runs, and the change is raised by hand.
            _selectAll = false;
            RaisePropertyChanged(nameof(SelectAll));

            ApplySalesRepRestrictions();

            // The search runs only after all fields and restrictions are reset, so it uses the
            // cleared filter.
            await Search(true);
        }

        /// <summary>
        /// Resets the extended search fields to their defaults; ClearFilter calls it as part of a
        /// full reset.
        /// </summary>
        private void ClearExtendedFilter()
        {
            ShipDateRange = new DateRange();
            _allStatusesSelected = true;
            RaisePropertyChanged(nameof(AllStatusesSelected));

            // The "all statuses" flag is set true while each individual status is unticked.
            foreach (var status in AvailableStatuses) status.SetSelection(false);

            _allInventoryStatusesSelected = true;
            RaisePropertyChanged(nameof(AllInventoryStatusesSelected));

            foreach (var status in InventoryStatuses) status.SetSelection(false);

            OrderAmountFrom = null;
            OrderAmountTo = null;

            SelectedBrands = new List<BrandDto>();
            SelectedCategories = new List<NameDescriptionDto>();
            SelectedItemStatuses = new List<SaleOrderItemStatus>();
            SelectedPaymentTerms = new List<PaymentTermDto>();
            SelectedLabels = new List<LabelDto>();
            OnlyNoLabels = false;

            // The user filter returns to DefaultUser rather than to null.
            SelectedUser = DefaultUser;
            AssignedUser = null;
            
            ShowOnlyHold = false;

            // Company sizes start from DefaultCompanySizes when that is set, and from an empty
            // collection otherwise.
            if (DefaultCompanySizes != null)
                _selectedCompanySizes = new ObservableRangeCollection<CompanySize>(DefaultCompanySizes);
            else
                _selectedCompanySizes = new ObservableRangeCollection<CompanySize>();

            RaisePropertyChanged(nameof(SelectedCompanySizes));

            _withoutCompanySize = false;
            RaisePropertyChanged(nameof(WithoutCompanySize));

            PendingQuote = false;
            
            // Tags and reasons may not be loaded yet, so a null collection is skipped.
            if (Tags != null)
            {
                foreach (var tag in Tags) tag.Selected = false;
            }

            _attentionNeededOnly = false;
            RaisePropertyChanged(nameof(AttentionNeededOnly));
            _noAttentionNeededOnly = false;
            RaisePropertyChanged(nameof(NoAttentionNeededOnly));
            if (AttentionNeededReasons != null)
            {
                foreach (var reason in AttentionNeededReasons) reason.Selected = false;
            }

            // ShowCOGAndNet is cleared only outside extended search; in extended search the column
            // setting stays.
            if (!IsExtendedSearch)
            {
                _showCOGAndNet = false;
                RaisePropertyChanged(nameof(ShowCOGAndNet));
            }
        }

        /// <summary>
        /// Asks the service for the counter groups that have matching menus, maps them into the
        /// menus, then refreshes bucket, label, tag and reason counts.
        /// </summary>
        protected override async Task RefreshCounters()
        {
            // A null collection makes the lifted comparison false, the same as an empty one.
            var hasInventoryStatuses = InventoryStatuses?.Count > 0;
            var hasAccountStatuses = AccountStatuses?.Count > 0;

            // Order status counters are always requested; inventory and account counters only when
            // those menus have entries, so the service is not asked for groups that would not be
            // shown.
            Filter.LoadOrderStatusCounters = true;
            Filter.LoadInventoryStatusCounters = hasInventoryStatuses;
            Filter.LoadAccountStatusCounters = hasAccountStatuses;

            // A null result leaves all menu counters at their previous values.
            var counters = await _saleOrderService.LoadCounters(Filter);
            if (counters != null)
            {
                Counters = counters.TopMenuCounters;

                MapLeftMenuOrderStatusCounters(counters.LeftOrderStatusMenuCounters);

                if (hasInventoryStatuses) MapLeftMenuInventoryStatusCounters(counters.LeftInventoryStatusMenuCounters);
                if (hasAccountStatuses) MapLeftMenuAccountStatusCounters(counters.LeftAccountStatusMenuCounters);
            }

            // Bucket counts are loaded only when ship-order status filtering is allowed; a bucket
            // missing from the result, or a null result, gets 0 (bucket 2 absent means a count of
            // 0).
            if (CanFilterByShipOrderStatus)
            {
                var bucketCounts = await _saleOrderService.LoadShipOrderSchedulingBucketCounts(Filter);
                foreach (var bucketFilter in ShipOrderSchedulingBucketFilters)
                {
                    bucketFilter.Count = bucketCounts?.FirstOrDefault(x => x.Bucket == (int)bucketFilter.Bucket)?.Count ?? 0; 
                }
            }

            // Label counters are awaited, but tag and reason counters are started with Forget, so
            // this method can finish before those counts update.
            await LoadLabelCounters();
            RefreshTagCounters().Forget();
            RefreshAttentionNeededReasonCounters().Forget();
        }

        private async Task LoadSaleOrderTags()
        {
            // Inactive tags are left out, and a null result is treated as an empty list.
            var tags = await _documentTagService.GetAll(BusinessObjectType.SaleOrder);
            Tags = new ObservableCollection<SelectableViewModel<DocumentTagDto>>((tags ?? new List<DocumentTagDto>())
                .Where(t => !t.Inactive)
                .Select(t => new SelectableViewModel<DocumentTagDto>
        {
            Value = t, IsNotNeedRefresh = true,
        })
                .ToList())
            {
                // The collection initializer appends a synthetic entry with Id -1 after the real
                // tags; its name comes from the form builder settings, and its counter is matched
                // by that id like any other tag.
                new SelectableViewModel<DocumentTagDto>
        {
            Value = new DocumentTagDto
            {
                Id = -1L,
                            Name = _formBuilderSettingsManager.GetNoTagFilterName(BusinessObjectType.SaleOrder),
                        BusinessObjectType = BusinessObjectType.SaleOrder,
                    },
                    IsNotNeedRefresh = true,
                },
            };
        }

        private async Task LoadAttentionNeededReasons()
        {
            // Take is int.MaxValue, so all sale-order reasons come back in one page; unlike tags,
            // inactive entries are not filtered here.
            var reasons = await _attentionNeededReasonService.Search(new AttentionNeededReasonFilter
            {
                BusinessObjectType = BusinessObjectType.SaleOrder,
                Skip = 0,
                Take = int.MaxValue
            });
            AttentionNeededReasons = new ObservableCollection<SelectableViewModel<AttentionNeededReasonListItemDto>>((reasons ?? new List<AttentionNeededReasonListItemDto>())
                .Select(r => new SelectableViewModel<AttentionNeededReasonListItemDto>
                {
                    Value = r,
                    IsNotNeedRefresh = true,
                })
                .ToList());
        }

        public async Task RefreshTagCounters()
        {
            // Without loaded tags there is nothing to count, so the service is not called.
            if (Tags == null || Tags.Count == 0)
            {
                return;
            }

            // Counters use the same Filter as the list, so they match the current search.
            var counters = await _saleOrderService.LoadTagCounters(Filter);
            if (counters == null)
            {
                return;
            }

            foreach (var tag in Tags)
            {
                // A tag with no matching counter is shown as 0.
                var counter = counters.FirstOrDefault(c => c.Id == tag.Value?.Id);
                tag.Counter = counter?.Count ?? 0;
            }
        }

        public async Task RefreshAttentionNeededReasonCounters()
        {
            if (AttentionNeededReasons == null || AttentionNeededReasons.Count == 0)
            {
                return;
            }

            // Uses the same Filter, so reason counts follow the current search.
            var counters = await _saleOrderService.LoadAttentionNeededReasonCounters(Filter);
            if (counters == null)
            {
                return;
            }

            foreach (var reason in AttentionNeededReasons)
            {
                var counter = counters.FirstOrDefault(c => c.Id == reason.Value?.Id);
                // A reason absent from the result gets 0.
                reason.Counter = counter?.Count ?? 0;
            }
        }

        private bool CanBulkAssignTag()
        {
            // Enabled when at least one row is ticked or a row is focused; a null Items disables
            // it.
            return Items != null && (Items.Any(x => x.Selected) || SelectedModel != null);
        }

        private async Task AssignTagInternal(IList<SaleOrderListItemViewModel> saleOrders)
        {
            if (saleOrders == null || saleOrders.Count == 0)
            {
                return;
            }

            // Rows without an id are dropped; with three rows of which one lacks an id, two ids go
            // on and no order number is passed.
            var ids = saleOrders.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList();
            if (ids.Count == 0)
            {
                return;
            }

            // The order number is passed only for a single order. It is taken from the row that
            // has the id.
            var singleEntityNumber = ids.Count == 1 ? saleOrders.First(x => x.Id.HasValue).OrderNumber : null;

            // The dialog, the save and the reloads all happen in AssignTagToIds.
            await AssignTagToIds(ids, singleEntityNumber);
        }

        private void UserSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any change in user settings raises ViewAll, whichever property changed.
            RaisePropertyChanged(() => ViewAll);
        }

        protected override void AddUserTask()
        {
            // The new task is linked to the focused order by its id and order number.
            var inputModel = new UserTaskModel
            {
                EntityType = UserTaskEntityType.SaleOrders,
                TaskEntity = new NameDto { Id = SelectedModel.Id, Name = SelectedModel.OrderNumber },
            };
            // Id is set to null and the input model is stored before navigating to the task
            // editor.
            ViewParams["Id"] = null;
            ViewParams["InputModel"] = inputModel;
            _navigationExplorer.ShowUserTaskEdit();
        }

        private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
        {
            // A Skip of 0 starts a new list and replaces Customers; any later page is appended to
            // the existing collection.
            var customers = await _customerService.SearchCustomersByName(filter, true, null, null, ShowCustomerDisplayName);
            if (filter.Skip == 0)
                Customers = new ObservableRangeCollection<CustomerShortDto>(customers);
            else
                Customers.AddRange(customers);

            // Returns false once a page comes back empty.
            return customers.Any();
        }

        #endregion

        private async Task BulkAssignTag()
        {
            // Ticked rows take precedence; the focused row is used only when none is ticked.
            var selectedOrders = Items.Where(x => x.Selected && x.Id.HasValue).ToList();

            // Falls back to the focused row only when it has an id.
            if (selectedOrders.Count == 0 && SelectedModel?.Id != null)
            {
                selectedOrders.Add(SelectedModel);
            }

            await AssignTagInternal(selectedOrders);
        }

        /// <summary>
        /// Returns false for a null row or a row without an id; otherwise it returns true after the
        /// dialog flow, even if the dialog was cancelled.
        /// </summary>
        private async Task<bool> AssignTagToRow(SaleOrderListItemViewModel row)
        {
            if (row?.Id == null)
            {
                return false;
            }

            await AssignTagInternal(new List<SaleOrderListItemViewModel> { row });

            return true;
        }

        public async Task AssignTagToIds(IList<long> ids, string singleEntityNumber)
        {
            // The dialog reads its input from ViewParams, so the model has to be stored before the
            // dialog is shown.
            ViewParams["InputModel"] = new AssignDocumentTagDialogInputModel
            {
                EntityType = BusinessObjectType.SaleOrder,
                EntityIds = ids,
                SingleEntityNumber = singleEntityNumber
            };

            var result = await new DialogControl<AssignDocumentTagDialogResult>(typeof(AssignDocumentTagDialog)).ShowDialog();

            // A null result or one without a tag means the dialog was cancelled, and nothing
            // changes.
            if (result?.Tag == null)
            {
                return;
            }

            // The dialog's choices, including the optional task and pickup date, are sent with the
            // same ids, and ShowLoading(Wait) wraps the call.
            await _documentTagWorkflowService
                .AssignTag(new AssignDocumentTagModel
                {
                    EntityType = BusinessObjectType.SaleOrder,
                    EntityIds = ids,
                    DocumentTagId = result.Tag.Id,
                    Task = result.Task,
                    CompleteLinkedTasks = result.CompleteLinkedTasks,
                    UpdateRequestedPickupDate = result.RequestedPickupDateChanged,
                    RequestedPickupDate = result.RequestedPickupDate
                })
                .ShowLoading(Wait);

            // Tag counters are reloaded before the rows so the counts reflect the new assignment.
            await RefreshTagCounters();
            await RefreshData();
        }

        private async Task MarkAttentionNeeded()
        {
            if (SelectedModel?.Id == null)
            {
                return;
            }

            // The order id goes in through ViewParams, and any InputParameter left by an earlier
            // dialog is removed first.
            ViewParams["Id"] = new IdTypeModel(SelectedModel.Id.Value, BusinessObjectType.SaleOrder);
            ViewParams.RemoveParams("InputParameter");

            var reason = await new DialogControl<AttentionNeededReasonDto>(typeof(MarkAttentionNeededDialog)).ShowDialog();

            // A null reason means the dialog produced nothing, and the list is left as it is.
            if (reason == null)
            {
                return;
            }

            // The reasons are reloaded before the rows, so the reason list is current when the
            // rows refresh.
            await LoadAttentionNeededReasons();
            await RefreshData();
        }

        private async Task MarkNoAttentionNeeded()
        {
            // The reasons and the list are reloaded only when the service reports success.
            if (SelectedModel?.Id.HasValue == true
                && await _attentionNeededReasonService.MarkNoAttentionNeeded(new IdTypeModel(SelectedModel.Id.Value, BusinessObjectType.SaleOrder)))
            {
                await LoadAttentionNeededReasons();
                await RefreshData();
            }
        }
    }
}
