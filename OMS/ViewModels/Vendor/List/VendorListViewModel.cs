/*
 * Drives the vendor list screen, turning bound filter fields into a VendorFilter, loading pages of
 * VendorListDto through the base list class and mapping them into VendorListItemViewModel rows.
 * Picking a row re-runs the child transactions search and reloads the attached-files panel for
 * that vendor. Quick-view panels for deposits, purchase orders, bills, vendor credits, container
 * load tracking and vendor payments open through ShowQuickView, which first hides the open ones.
 * InitializeInternal must finish before Filter, ActiveStates or the panels are used, and
 * DestroyInternal destroys and nulls them. The list can also be exported to an Excel file, and
 * vendors imported from an uploaded spreadsheet.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using Microsoft.Win32;
using OMS.Core.Managers;
using OMS.Core.Providers;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Bill;
using OMS.Domain.Models.ContainerLoadTracking;
using OMS.Domain.Models.Deposit;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Domain.Models.Vendor;
using OMS.Domain.Models.VendorCredit;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.VendorType;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Vendor;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Storage;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models.ExcelModels;
using OMS.Models.Shared.ExcelModels;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Excel;
using OMS.Utils.Helpers.Messenger;
using OMS.View;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Bill.BulkPayments.DetailedPanels;
using OMS.ViewModels.Bill.QuickView;
using OMS.ViewModels.ContainerLoadTracking.QuickView;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Deposit.QuickView;
using OMS.ViewModels.PurchaseOrder.QuickView;
using OMS.ViewModels.Vendor.DetailedPanels.ImportExcel;
using OMS.ViewModels.VendorCredit.QuickView;

namespace OMS.ViewModels.Vendor.List
{
	public class VendorListViewModel : ListViewModel<VendorListDto, VendorFilter, VendorListItemViewModel>
	{
		#region Поля

		private readonly VendorService _vendorService;
		private readonly VendorTypeService _vendorTypeService;
		private readonly SyncEntityManager _syncEntityManager;
		private readonly DialogHelper _dialogHelper;
		private readonly CompanySettingsProvider _companySettingsProvider;
		private readonly ITransactionNavigationHelper _transactionNavigationHelper;
		private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
		private readonly IExcelHelper _excelHelper;

		/// <summary>
		/// Filter inputs bound to the view; they reach the search only when ApplySearchParams or
		/// ExportExcel copies them into a VendorFilter.
		/// </summary>
		private string _name;
		private string _location;
		private string _email;
		private string _phone;

		/// <summary>
		/// Start from the company settings read in InitializeInternal, not from false.
		/// </summary>
		private bool _includeProformaBills;
		private bool _includeInReviewBills;

		private VendorListItemViewModel _selectedModel;

		/// <summary>
		/// Kept as a field because the public property has no setter; DestroyInternal nulls this
		/// field directly.
		/// </summary>
		private ContainerLoadTrackingQuickViewPanelViewModel _containerLoadTrackingQuickViewPanel;

		/// <summary>
		/// Rebuilt when a vendor-type search asks for its first page, appended to for later pages.
		/// </summary>
		private ObservableRangeCollection<NameDto> _vendorTypes;
		private NameDto _vendorType;
		private bool _showOnlyInternal;
		private bool _onlyOpenBalance;
		/// <summary>
		/// Set to the first ActiveStates entry, Active, during initialization.
		/// </summary>
		private KeyValuePair<string, ActiveState> _selectedActiveState;

		#endregion

		#region Конструктор

		public VendorListViewModel(
			ViewParams viewParams,
			VendorService service,
			NavigationManager navigationManager,
			Messenger messenger,
			AttachFilesListViewModel attachFilesListViewModel,
			ITransactionNavigationHelper transactionNavigationHelper,
			VendorTypeService vendorTypeService,
			SyncEntityManager syncEntityManager,
			VendorTransactionsListViewModel transactionsViewModel,
			DialogHelper dialogHelper,
			DepositEditViewPanelViewModel depositEditViewPanelViewModel,
			ICheckAdminVerificationManager checkAdminVerificationManager,
			ImportVendorsDetailedPanelViewModel importVendorsDetailedPanel,
			IExcelHelper excelHelper,
			CompanySettingsProvider companySettingsProvider,
			PurchaseOrderQuickViewPanelViewModel purchaseOrderQuickViewPanelViewModel,
			BillQuickViewDetailedPanelViewModel billQuickViewDetailedPanelViewModel,
			VendorCreditQuickViewDetailedPanelViewModel vendorCreditQuickViewDetailedPanelViewModel,
			ContainerLoadTrackingQuickViewPanelViewModel containerLoadTrackingQuickViewPanelViewModel,
			BillPaymentQuickViewDetailedPanelViewModel billPaymentQuickViewDetailedPanelViewModel) : base(viewParams, service, navigationManager, messenger)
		{
			AttachFilesList = attachFilesListViewModel;
			_vendorService = service;
			_vendorTypeService = vendorTypeService;
			_syncEntityManager = syncEntityManager;
			_transactionNavigationHelper = transactionNavigationHelper;
			_checkAdminVerificationManager = checkAdminVerificationManager;
			TransactionsViewModel = transactionsViewModel;
			// Gives the child transactions list a reference back to this list.
			TransactionsViewModel.ParentViewModel = this;
			_dialogHelper = dialogHelper;
			ImportVendorsDetailedPanel = importVendorsDetailedPanel;
			_excelHelper = excelHelper;
			_companySettingsProvider = companySettingsProvider;
			DepositEditViewPanel = depositEditViewPanelViewModel;
			// Each quick-view panel gets an empty model object here, so its Model is not null
			// before Show; the bill payment panel gets none.
			DepositEditViewPanel.Model = new DepositModel();
			PurchaseOrderQuickViewDetailedPanel = purchaseOrderQuickViewPanelViewModel;
			PurchaseOrderQuickViewDetailedPanel.Model = new PurchaseOrderModel();
			BillQuickViewDetailedPanel = billQuickViewDetailedPanelViewModel;
			BillQuickViewDetailedPanel.Model = new BillModel();
			VendorCreditQuickViewDetailedPanel = vendorCreditQuickViewDetailedPanelViewModel;
			VendorCreditQuickViewDetailedPanel.Model = new VendorCreditModel();
			_containerLoadTrackingQuickViewPanel = containerLoadTrackingQuickViewPanelViewModel;
			_containerLoadTrackingQuickViewPanel.Model = new ContainerLoadTrackingModel();
			BillPaymentQuickViewDetailedPanel = billPaymentQuickViewDetailedPanelViewModel;
		}

		#endregion

		#region Команды

		public AsyncDelegateCommand<SearchFilterModel> SearchVendorTypeByNameCommand =>
			GetAsyncCommand(() => SearchVendorTypeByNameCommand, SearchVendorTypeName);

		/// <summary>
		/// The export button is enabled only while the list holds at least one row.
		/// </summary>
		public SimpleAsyncDelegateCommand ExportExcelCommand =>
			GetAsyncCommand(() => ExportExcelCommand, ExportExcel, CanExportExcel);

		public SimpleAsyncDelegateCommand UploadFileCommand =>
			GetAsyncCommand(() => UploadFileCommand, UploadFileAsync);

		#endregion

		#region Свойства

		public VendorTransactionsListViewModel TransactionsViewModel { get; set; }

		public AttachFilesListViewModel AttachFilesList { get; set; }

		public DepositEditViewPanelViewModel DepositEditViewPanel { get; set; }

		public PurchaseOrderQuickViewPanelViewModel PurchaseOrderQuickViewDetailedPanel { get; set; }

		public BillQuickViewDetailedPanelViewModel BillQuickViewDetailedPanel { get; set; }

		public VendorCreditQuickViewDetailedPanelViewModel VendorCreditQuickViewDetailedPanel { get; set; }

		public ContainerLoadTrackingQuickViewPanelViewModel ContainerLoadTrackingQuickViewPanel => _containerLoadTrackingQuickViewPanel;

		public BillPaymentQuickViewDetailedPanelViewModel BillPaymentQuickViewDetailedPanel { get; set; }

		public override string NoItemsMessage => "No Vendors";

		public ObservableRangeCollection<NameDto> VendorTypes => _vendorTypes;

		public override VendorListItemViewModel SelectedModel
		{
			get => _selectedModel;
			set
			{
				_selectedModel = value;
				RaisePropertyChanged(() => SelectedModel);

				// The transactions panel lists the picked vendor's documents, and Attach files its files.
				if (TransactionsViewModel?.IsInitialized == true)
				{
					// Runs only after the child has been initialized, and is not awaited.
					TransactionsViewModel.Search(true).Forget();
				}

				// Also runs when the selection is cleared, and then the files panel is pointed at
				// a null source id.
				UpdateAttachFilesList().Forget();
			}
		}

		public string Name { get => _name; set { _name = value; RaisePropertyChanged(() => Name); } }

		public string Location { get => _location; set { _location = value; RaisePropertyChanged(() => Location); } }

		public string Email { get => _email; set { _email = value; RaisePropertyChanged(() => Email); } }

		public NameDto VendorType { get => _vendorType; set { _vendorType = value; RaisePropertyChanged(() => VendorType); } }

		public string Phone { get => _phone; set { _phone = value; RaisePropertyChanged(() => Phone); } }

		public bool ShowOnlyInternal { get => _showOnlyInternal; set { _showOnlyInternal = value; RaisePropertyChanged(() => ShowOnlyInternal); } }

		public bool OnlyOpenBalance { get => _onlyOpenBalance; set { _onlyOpenBalance = value; RaisePropertyChanged(() => OnlyOpenBalance); } }

		public bool IncludeProformaBills { get => _includeProformaBills; set { _includeProformaBills = value; RaisePropertyChanged(() => IncludeProformaBills); } }

		public bool IncludeInReviewBills { get => _includeInReviewBills; set { _includeInReviewBills = value; RaisePropertyChanged(() => IncludeInReviewBills); } }

		/// <summary>
		/// Null until InitializeInternal fills it.
		/// </summary>
		public List<KeyValuePair<string, ActiveState>> ActiveStates { get; set; }

		public KeyValuePair<string, ActiveState> SelectedActiveState { get => _selectedActiveState; set { _selectedActiveState = value; RaisePropertyChanged(() => SelectedActiveState); } }

		/// <summary>
		/// Page size for each load; ActionAfterLoad uses the filter's Take to find the rows just
		/// loaded.
		/// </summary>
		protected override long Take => 60;

		public ImportVendorsDetailedPanelViewModel ImportVendorsDetailedPanel { get; private set; }

		#endregion

		/// <summary>
		/// Показать диалоговое окно
		/// </summary>
		/// <param name="type">Тип бизнес-объекта</param>
		/// <param name="id">Ид бизнес-объекта</param>
		public void ShowQuickView(BusinessObjectType type, long? id)
		{
			// With no id, nothing is shown and the open panels stay as they are.
			if (!id.HasValue)
				return;

			// Every panel is hidden first, so at most one quick view is visible afterwards; a type
			// matching none of the branches below leaves all of them hidden.
			CloseOpenedDetailedPanels();

			if (type == BusinessObjectType.Deposit)
			{
				DepositEditViewPanel.Show(id);
			}

			if (type == BusinessObjectType.PurchaseOrder)
			{
				PurchaseOrderQuickViewDetailedPanel.Show(id);
			}

			if (type == BusinessObjectType.Bill)
			{
				BillQuickViewDetailedPanel.Show(id);
			}

			if (type == BusinessObjectType.VendorCredit)
			{
				VendorCreditQuickViewDetailedPanel.Show(id);
			}

			if (type == BusinessObjectType.ContainerLoadTracking)
			{
				ContainerLoadTrackingQuickViewPanel.Show(id);
			}

			// Vendor payments use ShowFor, which also takes the object type.
			if (type == BusinessObjectType.VendorPayment)
				BillPaymentQuickViewDetailedPanel.ShowFor(type, id);
		}

		#region Переопределенные методы

		protected override async Task Delete()
		{
		    // Nothing to delete when no row is picked or the row has no id.
		    if (SelectedModel?.Id == null)
		        return;

		    // The vendor is deleted and the list reloaded only after the user confirms.
		    if (await _dialogHelper.ShowConfirmationDialog())
		    {
		        await _vendorService.Delete(SelectedModel.Id.Value);
		        await RefreshData();
		    }
		}

		protected override async Task ClearFilter()
		{
			// Backing fields are written and notifications raised by hand before the one search at
			// the end. SelectedActiveState is not reset, so the active-state choice survives a
			// clear.
			_name = null;
			RaisePropertyChanged(() => Name);
			_location = null;
			RaisePropertyChanged(() => Location);
			_email = null;
			RaisePropertyChanged(() => Email);
			_phone = null;
			RaisePropertyChanged(() => Phone);
			_vendorType = null;
			RaisePropertyChanged(() => VendorType);
			_showOnlyInternal = false;
			RaisePropertyChanged(() => ShowOnlyInternal);
			_onlyOpenBalance = false;
			RaisePropertyChanged(() => OnlyOpenBalance);
			_includeInReviewBills = false;
			RaisePropertyChanged(() => IncludeInReviewBills);
			_includeProformaBills = false;
			RaisePropertyChanged(() => IncludeProformaBills);

			await Search();
		}

		protected override void AttachEvents()
		{
			base.AttachEvents();

			// A vendor added anywhere in the app reloads this list through AddedVendor.
			Messenger.Register<VendorModel>(EventMessageTypes.AddedVendor, AddedVendor, this);
		}

		protected override void ApplySearchParams()
		{
			Filter.Name = Name;
			Filter.Location = Location;
			Filter.Email = Email;
			Filter.PhoneNumber = Phone;
			Filter.ActiveState = SelectedActiveState.Value;
			Filter.VendorTypeId = VendorType?.Id;
			Filter.ShowOnlyInternal = ShowOnlyInternal;
			Filter.OnlyOpenBalance = OnlyOpenBalance;
			Filter.IncludeProformaBills = IncludeProformaBills;
			Filter.IncludeInReviewBills = IncludeInReviewBills;
			// Restricted vendors are always excluded from the list search, whatever the inputs.
			Filter.ExcludeRestricted = true;
		}

		protected override IEnumerable<VendorListItemViewModel> MapSearchResultToItems(IEnumerable<VendorListDto> items)
		{
			List<VendorListItemViewModel> result = new List<VendorListItemViewModel>();

			foreach (VendorListDto item in items)
			{
				// One row view model is resolved from the dependency locator for each DTO; an
				// empty input gives an empty list.
				VendorListItemViewModel model = DependencyLocatorBase.Resolve<VendorListItemViewModel>();

				model.Id = item.Id;
				model.Name = item.Name;
				model.PaymentTerm = item.PaymentTerm;
				model.Email = item.Email;
				model.Balance = item.Balance;
				model.Phone = item.Phone;
				model.BillingAddress = item.BillingAddress;
				model.BillingAddressCountry = item.BillingAddressCountry;
				model.BillingAddressState = item.BillingAddressState;
				model.BillingAddressCity = item.BillingAddressCity;
				model.BillingAddressStreet = item.BillingAddressStreet;
				model.BillingAddressZip = item.BillingAddressZip;
				model.BillingAddressNote = item.BillingAddressNote;
				model.Consignment = item.Consignment;
				model.Website = item.Website;
				model.IsInactive = item.IsInactive;
				model.UseVendorMainSettingsInPdf = item.UseVendorMainSettingsInPdf;
				model.DisplayCustomerNameOnPurchaseOrderNote = item.DisplayCustomerNameOnPurchaseOrderNote;

				result.Add(model);
			}

			return result;
		}

		protected override async Task<bool> InitializeInternal()
		{
			// Message handlers are registered before the slower panel setup and the first load.
			AttachEvents();

			await PurchaseOrderQuickViewDetailedPanel.Initialize();
			await BillQuickViewDetailedPanel.Initialize();
			await VendorCreditQuickViewDetailedPanel.Initialize();
			await ContainerLoadTrackingQuickViewPanel.Initialize();
			await BillPaymentQuickViewDetailedPanel.Initialize();
			// The property has no setter to raise this, so the view is told once the panel is
			// initialized.
			RaisePropertyChanged(() => ContainerLoadTrackingQuickViewPanel);
			await ImportVendorsDetailedPanel.Initialize();
			await DepositEditViewPanel.Initialize();
			await TransactionsViewModel.Initialize();

			CompanySettingsDto settings = await _companySettingsProvider.Get();
			// Written to the backing fields, so no change notification fires before the first
			// load.
			_includeProformaBills = settings.IncludeProformaBillsInVendorCenter;
			_includeInReviewBills = settings.IncludeInReviewBillsInVendorCenter;

			CanLoad = true;
			// Filter must exist before the first load, since ApplySearchParams writes into it.
			Filter = new VendorFilter();
			ActiveStates = new List<KeyValuePair<string, ActiveState>>()
			{
				new(AttributeHelper.GetDisplayName<ActiveState>(ActiveState.Active), ActiveState.Active),
				new(AttributeHelper.GetDisplayName<ActiveState>(ActiveState.Inactive), ActiveState.Inactive),
				new(AttributeHelper.GetDisplayName<ActiveState>(ActiveState.All), ActiveState.All)
			};
			_selectedActiveState = ActiveStates.First();

			// Runs before the first load, so a name passed in the view params is already in the
			// filter.
			InitFilterParams();
			InitCounters();

			await LoadInternalAsync();

			AfterInitAction();

			return true;
		}

		protected override void InitFilterParams()
		{
			// Navigation may pass a vendor name to open the list already filtered by it.
			if (ViewParams.HasValue<string>("OpenVendorListName"))
			{
				string data = ViewParams.Get<string>("OpenVendorListName");
				_name = data;
			}
		}

		protected override async Task ActionAfterLoad(bool concat)
		{
			// Picks only the page just loaded, e.g. Skip 60 and Take 60 give items 60 to 119, and
			// keeps those that implement ISyncEntityViewModel, so sync statuses are fetched once
			// per page.
			List<ISyncEntityViewModel> items = Items.Skip((int)Filter.Skip).Take((int)Filter.Take).OfType<ISyncEntityViewModel>().ToList();

			await _syncEntityManager.LoadStatuses(items);
		}

		protected override void DestroyInternal()
		{
			// Each child is destroyed and then set to null; the base cleanup runs last.
			TransactionsViewModel?.Destroy();
			TransactionsViewModel = null;

			if (AttachFilesList != null)
			{
				AttachFilesList?.Destroy();
				AttachFilesList = null;
			}

			if (DepositEditViewPanel != null)
			{
				DepositEditViewPanel.Destroy();
				DepositEditViewPanel = null;
			}

			if (PurchaseOrderQuickViewDetailedPanel != null)
			{
				PurchaseOrderQuickViewDetailedPanel.Destroy();
				PurchaseOrderQuickViewDetailedPanel = null;
			}

			if (BillQuickViewDetailedPanel != null)
			{
				BillQuickViewDetailedPanel.Destroy();
				BillQuickViewDetailedPanel = null;
			}

			if (VendorCreditQuickViewDetailedPanel != null)
			{
				VendorCreditQuickViewDetailedPanel.Destroy();
				VendorCreditQuickViewDetailedPanel = null;
			}

			if (BillPaymentQuickViewDetailedPanel != null)
			{
				BillPaymentQuickViewDetailedPanel.Destroy();
				BillPaymentQuickViewDetailedPanel = null;
			}

			if (ContainerLoadTrackingQuickViewPanel != null)
			{
				ContainerLoadTrackingQuickViewPanel.Destroy();
				_containerLoadTrackingQuickViewPanel = null;
			}

			if (ImportVendorsDetailedPanel != null)
			{
				ImportVendorsDetailedPanel.Destroy();
				ImportVendorsDetailedPanel = null;
			}

			base.DestroyInternal();
		}

		protected override void EditModel()
		{
			// Opens the selected vendor as a Payee transaction, without waiting for it.
			_transactionNavigationHelper.OpenTransaction(BusinessObjectType.Payee, SelectedModel?.Id).Forget();
		}

		protected override Task NewModel()
		{
			// Starts opening a blank Payee form and returns straight away.
			_transactionNavigationHelper.OpenTransaction(BusinessObjectType.Payee).Forget();
			return Task.CompletedTask;
		}

		#endregion

		#region Обработчики событий

		private void AddedVendor(VendorModel vendor)
		{
			RefreshData().Forget();
		}

		#endregion

		#region Методы

		private async Task UpdateAttachFilesList()
		{
			if (AttachFilesList != null)
			{
				// The storage type and source id are set before Initialize, so the panel loads the
				// selected vendor's files.
				AttachFilesList.StorageSourceType = StorageSourceType.Vendor;
				AttachFilesList.SourceId = SelectedModel?.Id;
				await AttachFilesList.Initialize();
				// Runs after the files load and hides the detailed panels, the attached-files
				// panel among them.
				CloseOpenedDetailedPanels();
			}
		}

		private async Task<bool> SearchVendorTypeName(SearchFilterModel filter)
		{
			IList<VendorTypeDto> data = await _vendorTypeService.Search(filter.GetNameFilter());

			// Skip of 0 means a new search, so the collection is replaced; any other Skip appends
			// the next page.
			if (filter.Skip == 0)
			{
				_vendorTypes = new ObservableRangeCollection<NameDto>(data);
				RaisePropertyChanged(() => VendorTypes);
			}
			else
			{
				VendorTypes.AddRange(data);
			}

			// False when the page came back empty.
			return data.Any();
		}

		private bool CanExportExcel()
		{
			return Items != null && Items.Count > 0;
		}

		private async Task ExportExcel()
		{
			SaveFileDialog dialog = new SaveFileDialog
			{
				Filter = "Excel Files (*.xlsx)|*.xlsx",
				DefaultExt = ".xlsx",
				AddExtension = true
			};

			// Closing the save dialog without choosing a file exports nothing.
			if (dialog.ShowDialog() == false) return;

			// Copies the sorting and quick-search text from the list's filter, with Take and Skip
			// set to zero instead of the current page's values.
			VendorFilter filter = new VendorFilter
			{
				IsCommonSearch = Filter.IsCommonSearch,
				SearchQuery = Filter.SearchQuery,
				OrderBy = Filter.OrderBy,
				IsOrderByAsc = Filter.IsOrderByAsc,
				Take = 0,
				Skip = 0
			};

			// A quick search sends the list's own filter, with Take and Skip set to zero;
			// otherwise the bound filter fields are copied in the same way as ApplySearchParams.
			if (Filter.IsCommonSearch)
			{
				filter = new VendorFilter();
				filter = Filter;
				filter.Take = 0;
				filter.Skip = 0;
				filter.OrderBy = Filter.OrderBy;
				await using Stream report = await _vendorService.BuildVendorsListExcelReport(filter);

				// The report stream the service returns is copied into the chosen file, and both
				// streams are disposed when done.
				await using (FileStream stream = (FileStream)dialog.OpenFile())
				{
					await report.CopyToAsync(stream);
				}
			}
			else
			{
				filter.Name = Name;
				filter.Location = Location;
				filter.Email = Email;
				filter.PhoneNumber = Phone;
				filter.ActiveState = SelectedActiveState.Value;
				filter.VendorTypeId = VendorType?.Id;
				filter.ShowOnlyInternal = ShowOnlyInternal;
				filter.OnlyOpenBalance = OnlyOpenBalance;
				filter.IncludeProformaBills = IncludeProformaBills;
				filter.IncludeInReviewBills = IncludeInReviewBills;
				filter.ExcludeRestricted = true;
				await using Stream report = await _vendorService.BuildVendorsListExcelReport(filter);

				await using (FileStream stream = (FileStream)dialog.OpenFile())
				{
					await report.CopyToAsync(stream);
				}
			}
		}

		private async Task UploadFileAsync()
		{
			ParseExcelResultModel<VendorExcelInfoDto> data = await _excelHelper.UploadFile<VendorExcelInfoDto>(ExcelUploadObjectType.Vendor);
			// The parse result is handed to the import panel, which shows it. A cancelled upload or
			// a file that failed the checks opens nothing.
			if (data?.Result == null) return;
			ImportVendorsDetailedPanel.Show(data.Result);
		}

		private void CloseOpenedDetailedPanels()
		{
			// Needs every panel to be non-null, so it works only between construction and
			// DestroyInternal.
			AttachFilesList.IsVisiblePanel = false;
			DepositEditViewPanel.IsVisiblePanel = false;
			PurchaseOrderQuickViewDetailedPanel.IsVisiblePanel = false;
			BillQuickViewDetailedPanel.IsVisiblePanel = false;
			VendorCreditQuickViewDetailedPanel.IsVisiblePanel = false;
			ContainerLoadTrackingQuickViewPanel.IsVisiblePanel = false;
			BillPaymentQuickViewDetailedPanel.IsVisiblePanel = false;
		}

		#endregion
	}
}
