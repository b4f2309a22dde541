/*
 * Adds the status and method filter, report exports, lookup searches, notes editing, label and
 * bulk printing, and Excel import to the purchase order list. InitStatuses builds one
 * StatusViewModel per value of PurchaseOrderStatus and PurchaseOrderMethod into _allStatuses.
 * InitAvailableStatuses then copies into AvailableStatuses the subset that fits the current bucket
 * or tab, and it does nothing until InitStatuses has run. The name searches page through results
 * by Skip: page zero replaces the bound collection and later pages append to it. Exports and
 * prints show the busy indicator around the service call, write the returned stream to a
 * time-stamped file in the temp folder, and then open that file.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.Orders;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Domain.Models.User;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Enums.UserTask;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.DynamicDictionary;
using OMS.Models.Shared.Filter.PurchaseOrder;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.View.Core.Extensions;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Helpers;
using UserRoles = OMS.Shared.Common.Enums.UserRoles;


namespace OMS.ViewModels.PurchaseOrder.List
{
    public partial class PurchaseOrderListViewModel : ListViewModel<PurchaseOrderListItemModel,
            OMS.Models.Shared.Filter.PurchaseOrder.PurchaseOrderFilter, PurchaseOrderListItemViewModel>,
        IListViewModelWithStatuses
    {
        /// <summary>
        /// Raises the change notification on every assignment, even when the value is the same. It
        /// does not rebuild the statuses itself; InitAvailableStatusesOnChange does that.
        /// </summary>
        public PurchaseOrderListTab SelectedTab { get => _selectedTab; set { _selectedTab = value; RaisePropertyChanged(() => SelectedTab); } }

        /// <summary>
        /// Plain auto-property with no change notification. It chooses between bucket mode and tab
        /// mode in InitAvailableStatuses and ShowReceivedAmountColumn.
        /// </summary>
        public bool UseBuckets { get; set; }


        #region Statuses
        /// <summary>
        /// The setter raises no notification, so code that assigns or refills the collection raises
        /// the AvailableStatuses change itself.
        /// </summary>
        public ObservableRangeCollection<StatusViewModel> AvailableStatuses
        {
            get => _availableStatuses;
            private set => _availableStatuses = value;
        }

        /// <summary>
        /// False both when the collection is null and when it is empty, which hides the filter for
        /// buckets that have no statuses.
        /// </summary>
        public bool ShowStatusesFilter => AvailableStatuses?.Any() == true;

        public bool CanUnselectAll => AvailableStatuses?.Any(x => x.Selected) == true;

        public bool AllStatusesSelected => _allStatusesSelected;

        /// <summary>
        /// Treats "none selected" the same as "all selected". For example, with 7 chips, 0 or 7
        /// selected gives true, while 3 selected gives false.
        /// </summary>
        public void CheckSelection()
        {
            _allStatusesSelected = AvailableStatuses.All(x => x.Selected) || AvailableStatuses.Count(x => x.Selected) == 0;
            RaisePropertyChanged(() => AllStatusesSelected);
            RaisePropertyChanged(() => CanUnselectAll);
        }

        private void InitStatuses()
        {
            // Every value of each enum gets exactly one entry. This is what lets the First lookups
            // in InitAvailableStatuses always find a match for a defined enum value.
            var orderStatusesValues = Enum.GetValues(typeof(PurchaseOrderStatus)).Cast<PurchaseOrderStatus>().ToList();
            
            var orderStatuses =
                (from PurchaseOrderStatus value in orderStatusesValues
                    select new OMS.ViewModels.Core.Base.StatusViewModel<PurchaseOrderStatus>()
                    {
                        // Each chip keeps a link back to this list view model. IsNotNeedRefresh is
                        // set on every chip.
                        ParentViewModel = this,
                        Value = value,
                        IsNotNeedRefresh = true
                    }).ToList();

            var orderMethodsValues = Enum.GetValues(typeof(PurchaseOrderMethod)).Cast<PurchaseOrderMethod>().ToList();

            var orderMethods =
                (from PurchaseOrderMethod value in orderMethodsValues
                    select new OMS.ViewModels.Core.Base.StatusViewModel<PurchaseOrderMethod>()
                    {
                        ParentViewModel = this,
                        Value = value,
                        IsNotNeedRefresh = true
                    }).ToList();

            // Status chips come first and method chips follow them in the master list.
            _allStatuses = new List<StatusViewModel>();
            
            _allStatuses.AddRange(orderStatuses);
            _allStatuses.AddRange(orderMethods);

            InitAvailableStatuses();
        }

        /// <summary>
        /// Rebuilds the statuses only when the mode, bucket or tab differs from the one they were built for.
        /// </summary>
        private void InitAvailableStatusesOnChange()
        {
            // Equals on the boxed tuples compares each element. Moving from one tab to another
            // rebuilds the chips. Setting the same tab again keeps the user's current selections.
            if (!Equals(_statusesBuiltFor, (UseBuckets, SelectedBucket, SelectedTab)))
                InitAvailableStatuses();
        }

        private void InitAvailableStatuses()
        {
	        // Guards calls made before InitStatuses has filled the master list.
	        if (_allStatuses == null)
                return;

            // Records which mode, bucket and tab this build is for, so that
            // InitAvailableStatusesOnChange can skip repeat requests.
            _statusesBuiltFor = (UseBuckets, SelectedBucket, SelectedTab);
            
	        // Every chip is deselected, including ones that leave the visible set. This way a chip
	        // brought back later starts unselected.
	        foreach (var status in _allStatuses)
            {
                status.SetSelection(false);
            }

            List<StatusViewModel> availableStatuses;

	        // bucket tabs
	        if (UseBuckets)
	        {
		        // In bucket mode only the Dropship bucket has a status filter.
		        switch (SelectedBucket)
		        {
			        // dropship
			        case PurchaseOrderBucket.Dropship:
				        {
					        // Fixed list of seven statuses, shown in this order.
					        var statuses = new List<PurchaseOrderStatus>
					        {
						        PurchaseOrderStatus.DropShip,
						        PurchaseOrderStatus.Approved,
						        PurchaseOrderStatus.ReceivedInStore,
                                PurchaseOrderStatus.PartialReceived,
						        PurchaseOrderStatus.Ordered,
						        PurchaseOrderStatus.Complete,
						        PurchaseOrderStatus.Closed
					        };

					        // Maps each status to the one shared chip for that value, so the same
					        // view model instances are reused on every build.
					        availableStatuses = statuses.Select(status => _allStatuses.First(x => x is StatusViewModel<PurchaseOrderStatus> s && s.Value == status)).ToList();

					        break;
				        }

				        // Any other bucket gets a new empty collection. It returns here without
				        // raising the notifications at the end of the method and without changing
				        // _allStatusesSelected.
				        default:
				        {
					        AvailableStatuses = new ObservableRangeCollection<StatusViewModel>();

					        return;
				        }
			        }
		        }
            // other tabs
            else
            {
                // In tab mode the tab supplies both the statuses and the methods it offers.
                var availableStatusesCollection = _selectedTab.GetAvailableStatuses();
                var availableMethodsCollection = _selectedTab.GetMethods();

                // Status chips are placed before method chips. A value with no chip would make
                // First throw.
                availableStatuses = availableStatusesCollection.Select(status => _allStatuses.First(x => x is StatusViewModel<PurchaseOrderStatus> s && s.Value == status)).ToList();
                availableStatuses.AddRange(availableMethodsCollection.Select(method => _allStatuses.First(x => x is StatusViewModel<PurchaseOrderMethod> m && m.Value == method)));
            }

            // Refills the existing collection when there is one, so views bound to this instance
            // see the change. A new collection is created only on the first build.
            if(AvailableStatuses != null)
            {
                AvailableStatuses.Clear();
                AvailableStatuses.AddRange(availableStatuses);
            }
            else
            {
                AvailableStatuses = new ObservableRangeCollection<StatusViewModel>(availableStatuses);
            }

            // All chips were just deselected, and CheckSelection counts "none selected" as "all
            // selected".
            _allStatusesSelected = true;

            RaisePropertyChanged(() => AvailableStatuses);
            RaisePropertyChanged(() => AllStatusesSelected);
            RaisePropertyChanged(() => ShowStatusesFilter);
        }
        #endregion

        /// <summary>
        /// Enabled when at least one row is checked.
        /// </summary>
        private bool CanPrintLabel() => Items.Count(x => x.Selected) > 0;

        private void CreatedFromRequestsDraftPurchaseOrders(IList<PurchaseOrderListItemModel> orders)
        {
            // Reloads the list without awaiting it. The orders or ids passed in are not used.
            RefreshData().Forget();
        }

        private void UpdateMergedDraftPurchaseOrders(long[] orderIds)
        {
            RefreshData().Forget();
        }
        private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
        {
            // The last argument comes from ShowCustomerDisplayName.
            var data = await _customerService.SearchCustomersByName(filter, true, showDisplayName: ShowCustomerDisplayName);

            // Skip 0 is the first page, so it replaces the list. Later pages are appended.
            if (filter.Skip == 0)
            {
                Customers = new ObservableRangeCollection<CustomerShortDto>(data);
            }
            else
            {
                Customers.AddRange(data);
            }

            // False when this page brought no rows.
            return data.Any();
        }

        private async Task<bool> ContextMenuOpening(bool param)
        {
            var item = SelectedModel;

            // Fetches the task count for the right-clicked row just before its menu opens, so the
            // count is current.
            item.UserTasksCount = await _userTaskProvider.LoadUserTasksCount(SelectedModel.Id.Value, UserTaskEntityType.PurchaseOrders);

            return true;
        }

        private void OpenLinkedDocument(INameModel model)
        {
            // Does nothing when there is no model or it has no Id.
            if (model?.Id == null)
                return;
            
            _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id);
        }

	private IList<PurchaseOrderListItemViewModel> GetSelectedItems()
	{
		// Checked rows come first. If none are checked, the current row is used alone. For
		// example, 0 checked rows plus a focused row gives one item; 0 checked rows and no focus
		// gives an empty list.
		var selected = this.Items.Where(x => x.Selected).ToList();

		if(selected.Count == 0 && SelectedModel != null)
		{
			selected.Add(SelectedModel);
		}

		return selected;
	}


	private bool ShowBrandColumn() => UseBrands;
	
	private bool ShowCategoryColumn() => UseCategories;

	/// <summary>
	/// Both the hold reason and shipping address columns show only when IsDropShip is set.
	/// </summary>
	private bool ShowHoldOnReasonColumn() => IsDropShip;
    private bool ShowShippingAddressColumn() => IsDropShip;
    /// <summary>
    /// In bucket mode it checks the PartiallyReceived and FullyReceived buckets. Otherwise it
    /// checks the PartiallyReceived and Received tabs.
    /// </summary>
    private bool ShowReceivedAmountColumn() => UseBuckets ? SelectedBucket is PurchaseOrderBucket.PartiallyReceived or PurchaseOrderBucket.FullyReceived : SelectedTab is PurchaseOrderListTab.PartiallyReceived or PurchaseOrderListTab.Received;

        /// <summary>
        /// Order-level workbook. The variant below also includes each order's items.
        /// </summary>
        private async Task SavePurchaseOrdersExcelReport() => await SavePurchaseOrdersExcelReportInternal(showItems: false);

        private async Task SavePurchaseOrdersExcelReportWithItems() => await SavePurchaseOrdersExcelReportInternal(showItems: true);

        /// <summary>
        /// No catch here, so a failure in the service or the file write reaches the caller. The
        /// finally block still clears the busy indicator.
        /// </summary>
        private async Task SavePurchaseOrdersExcelReportInternal(bool showItems)
        {
            try
            {
                // Turned off in the finally block whether the report succeeds or throws.
                this.Wait(true);

                // The server builds the workbook of every order the list's filter matches.
                var fileName = Path.Combine(Path.GetTempPath(), $"{DateTime.Now.ToDateTimeFileNameString()}_PurchaseOrders.xlsx");
                // Passes the list's own Filter object, not a copy, together with showItems.
                await this.AskAndOpenReport(await _purchaseOrderReportService.BuildPurchaseOrdersExcelReport(new PurchaseOrderReportFilter
                {
                    ObjectFilter = Filter,
                    ShowItems = showItems
                }), fileName);
            }
            finally
            {
                this.Wait(false);
            }
        }

	private async Task ExportItemBarcodes()
        {
            try
            {
                // Unlike the order export, errors here are caught and logged rather than passed
                // up.
                this.Wait(true);
                
                // Works on a copy so the report does not change the filter the list uses.
                var filter = this.ParentViewModel.Filter.Copy();

                // The workbook goes to a time-stamped file in the temp folder. A null stream
                // leaves no file and asks nothing.
                await this.AskAndOpenReport(await _purchaseOrderReportService.BuildPurchaseOrderBarcodesExcelReport(new PurchaseOrderReportFilter { ObjectFilter = filter }),
                    Path.Combine(Path.GetTempPath(), $"{DateTime.Now.ToDateTimeFileNameString()}_barcodes_export.xlsx"));
            }
            catch (Exception e)
            {
                // Logger and Log are the same NLog logger.
                Logger.Error(e, e.Message);

                Log.Error(e.Message);
            }
            finally
            {
                this.Wait(false);
            }
        }

        private async Task<bool> SearchWarehousesByName(SearchFilterModel filter)
        {
            // Searches on the name filter taken from the search model.
            var data = await _warehouseService.SearchByName(filter.GetNameFilter(), true);

            // Skip 0 replaces the warehouse list. Later pages are appended.
            if(filter.Skip == 0)
            {
                Warehouses = new ObservableRangeCollection<WarehouseShortDto>(data);
            }
            else
            {
                Warehouses.AddRange(data);
            }

            return data.Any();
        }

        private async Task OpenNotesDialog()
        {
            // Clears NotesToSave first while the busy indicator shows, so a stale set from an
            // earlier order is never edited.
            await this.WaitWhile(() =>
            {
                NotesToSave = new ObservableCollection<OrderNoteModel>();

                return true;
            });

            var id = SelectedModel?.Id;

            // With no selected row there is nothing to load, and the save step is not run.
            if(id == null)
            {
                return;
            }

            // The order's notes are loaded into NotesToSave and edited in the note dialog; the
            // edited set is what SaveNotesDialog stores.
            NotesToSave = (await _purchaseOrderService.LoadPurchaseOrderNotes(id.Value)).Notes ?? new ObservableCollection<OrderNoteModel>();

            // The note dialog edits the NotesToSave collection in place. Tags and descriptions are
            // hidden and no tags are offered.
            new OMS.Controls.NoteOrder.EditNoteCommand().Execute(new OMS.Domain.Models.EditNoteModel
            {
                Notes = NotesToSave,
                Description = null,
                BusinessObjectType = BusinessObjectType.PurchaseOrder,
                ShowTags = false,
                ShowDescriptions = false,
                Tags = new ObservableCollection<TagModel>()
            });

            // Runs the save command right after the note command returns.
            await SaveNotesDialogCommand.ExecuteAsync();
        }

        private async Task SaveNotesDialog()
        {
            // Without a selected row nothing is sent.
            if (SelectedModel == null)
                return;

            try
            {
                // The busy indicator covers only the save call.
                this.Wait(true);

                var saved = await _purchaseOrderService.SavePurchaseOrderNotes(new TargetNoteModel
                {
                    Id = SelectedModel?.Id,
                    Notes = NotesToSave
                });

                // The row's note is updated only when the service reports success and a row is
                // still selected.
                if (saved && SelectedModel != null)
                {
                    // The first note of type Order in the saved set becomes the row's
                    // note. If there is none, the row's note becomes null.
                    SelectedModel.OrderNote = NotesToSave.FirstOrDefault(x => x.NoteReferenceType == NoteReferenceType.Order)?.Text;
                }
            }
            finally
            {
                // NotesToSave is reset whether the save succeeded, failed or threw, so the next
                // dialog starts empty.
                this.Wait(false);

                NotesToSave = new ObservableCollection<OrderNoteModel>();
            }
        }

        private async Task<bool> SearchUsersByName(SearchFilterModel filter)
        {
            var nameFilter = filter.GetNameFilter();

            // Copies name and paging from the generic search model into a user-specific filter.
            var userFilter = new UserFilter()
            {
                Name = nameFilter.Name,
                Skip = nameFilter.Skip,
                Take = nameFilter.Take
            };
            
            // Users with the DisableSeeAllWarehouses role and an assigned warehouse see only users
            // of that warehouse.
            if(_securityManager.CurrentUser.Roles.Contains(UserRoles.DisableSeeAllWarehouses) && _securityManager.CurrentUser?.WarehouseId is { } warehouseId)
            {
                userFilter.WarehouseId = warehouseId ;
            }
            var data = await _userService.Search(userFilter);

            // Reuses the result when it is already an array, so it is not enumerated twice below.
            var list = data as UserModel[] ?? data.ToArray();
            // Skip 0 replaces the user list. Later pages are appended.
            if (filter.Skip == 0)
            {
                Users = new ObservableRangeCollection<UserModel>(list);
            }
            else
            {
                Users.AddRange(list);
            }

            return list.Any();
        }

        private async Task PrintLabelWithPrice()
        {
            // Only checked rows that have an Id are sent. Unlike GetSelectedItems, this does not
            // fall back to the focused row.
            var purchaseOrderIds = Items
                .Where(x => x.Selected && x.Id != null)
                .Select(x => x.Id.Value)
                .ToList();

            // Same service call as the no-price variant, differing only in needsPrice.
            await _productionDoorStickerLabelService.PrintMarkerLabelByPurchaseOrderIds(purchaseOrderIds, needsPrice: true);
        }

        private async Task PrintLabelWithoutPrice()
        {
            // Same selection as the priced variant: checked rows with an Id.
            var purchaseOrderIds = Items
                .Where(x => x.Selected && x.Id != null)
                .Select(x => x.Id.Value)
                .ToList();

            // Generate Marker Label
            await _productionDoorStickerLabelService.PrintMarkerLabelByPurchaseOrderIds(purchaseOrderIds, needsPrice: false);
        }

        private async Task ImportPurchaseOrders()
        {
            // The chosen file is parsed against the purchase order list columns; a cancelled or
            // failed upload stops here.
            var parsed = await _excelHelper.UploadFile<OMS.Models.Shared.ExcelModels.PurchaseOrderListExcelInfo>(ExcelUploadObjectType.PurchaseOrderList);
            // A null result or null Result list ends the import with no message.
            if (parsed?.Result == null)
                return;

            // Rows the parser flagged are reported first; the rest still go to the bulk save.
            if (parsed.Result.Any(x => x.Error))
            {
                // The message dialog receives every parsed row, flagged or not, through
                // ViewParams.
                ViewParams["InputModel"] = new OMS.Models.Shared.Dictionaries.ImportMessage.ImportMessageModel
                {
                    Type = ExcelUploadObjectType.PurchaseOrderList,
                    ErrorMessage = OMS.Resources.Dictionary.m_PurchaseOrdersImportWarningMessage,
                    BaseErrorMessage = OMS.Resources.Dictionary.m_BasePurchaseOrdersImportWarningMessage,
                    ImportResult = parsed.Result
                };
                _navigationExplorer.ShowImportMessageDialog();
            }

            // A row with no order date gets today's date. Every other field is copied as parsed.
            var orders = parsed.Result.Where(x => !x.Error).Select(x => new OMS.Models.Shared.PurchaseOrder.BulkCreatePurchaseOrdersModel
            {
                Vendor = x.Vendor,
                VendorId = x.VendorId,
                PurchaseOrderNumber = x.PurchaseOrderNumber,
                PurchaseOrderId = x.PurchaseOrderId,
                PurchaseOrderDate = x.PurchaseOrderDate ?? DateTime.Today,
                ExpectedDate = x.ExpectedDate,
                Warehouse = x.Warehouse,
                WarehouseId = x.WarehouseId,
                PaymentTerm = x.PaymentTerm,
                PaymentTermId = x.PaymentTermId,
                ReferenceNumber = x.ReferenceNumber,
                ItemName = x.ItemName,
                ItemId = x.ItemId,
                ItemUnitOfMeasureId = x.ItemUnitOfMeasureId,
                ItemQty = x.ItemQty,
                ItemCost = x.ItemCost,
                ItemAmount = x.ItemAmount,
                ExpenseAccount = x.ExpenseAccount,
                ExpenseAccountId = x.ExpenseAccountId,
                ExpenseAmount = x.ExpenseAmount,
                QbId = x.QbId,
                QbSyncToken = x.QbSyncToken
            }).ToList();

            // This branch also runs when every row was flagged, so the user sees the no-data error
            // after the warning dialog.
            if (orders.Count == 0)
            {
                _messageDialog.Show(OMS.Resources.Dictionary.l_noDataToImport, MessageType.Error);
                return;
            }

            // The bulk save dialog reads the rows and its action id from ViewParams and creates
            // the orders with a progress bar.
            ViewParams["InputModel"] = orders;
            // A new Guid for each import gives the bulk save dialog a distinct action id.
            ViewParams["InputParameter"] = Guid.NewGuid();
            _navigationExplorer.ShowBulkSavePurchaseOrdersDialog();

            // Searches again after the dialog so the list shows the created orders.
            await Search();
        }

        private async Task<ObservableCollection<NameDescriptionDto>> LoadDictionaryItems(DynamicDictionaryType type)
        {
            var data = await  _dynamicDictionaryService.SearchItems(new DynamicDictionaryItemFilter
            {
                DictionaryType = type
            });
            
            // Each dictionary item's Value becomes the Name of the returned DTO.
            return new ObservableCollection<NameDescriptionDto>(data.Select(x => new NameDescriptionDto() {Id = x.Id, Name = x.Value, Description = x.Description}).ToList());
        }

        /// <summary>
        /// Same rule as CanPrintLabel: at least one checked row.
        /// </summary>
        private bool CanBulkPrint() => Items.Any(x => x.Selected);

        private async Task BulkPrint()
        {
            var selectedPOs = Items.Where(x => x.Selected).ToList();

            Stream pdf;

            // The busy indicator covers only building the PDF, not writing or opening it.
            this.Wait(true);
            
	        try
	        {
		        // Rows without an Id are left out of the report.
		        pdf = await _purchaseOrderReportService.CreateReport(selectedPOs.Where(d => d.Id.HasValue).Select(d => d.Id!.Value).ToList(), false);
	        }
	        finally
	        {
		        this.Wait(false);
	        }
            
	        // A null result means nothing to open.
	        if (pdf == null) return;

            // The time-stamp prefix gives each print its own temp file name.
            var file = Path.Combine(Path.GetTempPath(), $"{DateTime.Now.ToDateTimeFileNameString()}_PurchaseOrders.pdf");
            // Both streams are disposed before the file is opened, so the viewer gets a complete,
            // closed file.
            await using (pdf)
            await using (var stream = File.Create(file))
            {
                await pdf.CopyToAsync(stream);
            }

            _dialogHelper.OpenFile(file);
        }

	/// <summary>
	/// One static logger per class, named after the class.
	/// </summary>
	private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

	/// <summary>
	/// Second name for the same logger instance.
	/// </summary>
	private static readonly NLog.Logger Log = Logger;

	/// <summary>
	/// Runs the action with the busy indicator shown and gives back its result.
	/// </summary>
	private Task<bool> WaitWhile(Func<bool> action)
	{
		// The action runs synchronously, so the result is wrapped in a completed task. An
		// exception from the action reaches the caller after the finally block clears the
		// indicator.
		this.Wait(true);
		try
		{
			return Task.FromResult(action());
		}
		finally
		{
			this.Wait(false);
		}
	}

	/// <summary>
	/// Writes the report to fileName and asks the user whether to open it.
	/// </summary>
	private async Task AskAndOpenReport(Stream report, string fileName)
	{
		// A null report writes nothing and shows no question.
		if (report == null)
		{
			return;
		}

		// FileMode.Create overwrites any existing file with that name. The report stream is
		// disposed once it is copied.
		await using (report)
		await using (var file = new FileStream(fileName, FileMode.Create, FileAccess.Write))
		{
			await report.CopyToAsync(file);
		}

		// The question is asked only after the file has been fully written and closed. Answering
		// No leaves the file in place.
		if (_messageDialog.Show($"The report was saved to {fileName}. Open it now?", MessageType.Question, System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.Yes)
		{
			_dialogHelper.OpenFile(fileName);
		}
	}
    }
}
