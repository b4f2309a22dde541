/*
 * Edits one warehouse's daily transaction type settings, made of item settings and
 * chart-of-account settings. Save stamps every setting model with the warehouse plus the parent's
 * customer type, customer and item class, merges both lists and saves them in one service call
 * before refreshing the parent. CanSave and Save read the parent's selections, and changing
 * Default asks the parent to re-query its command state.
 */
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.ItemClass;
using OMS.Models.Shared.Reports.DailyTransactionReport;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services.Reports;
using OMS.Shared.Common;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Utils.Helpers.Messenger;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using OMS.Shared.Common.Enums;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using System;

namespace OMS.ViewModels.Reports.DailyTransactionReport.Settings
{
	public partial class DailyTransactionTypeSettingsWarehouseViewModel : EditViewModel
	{
		/// <summary>
		/// Save and CanSave dereference Target without a null check, so the parent must be set and
		/// alive before they run.
		/// </summary>
		private WeakReferenceEx<DailyTransactionTypeSettingsViewModel> _parentViewModel;
		private WarehouseDto _warehouse;
		private bool _default;
		private ObservableCollection<DailyTransactionTypeSettingItemViewModel> _settings;
		private ObservableCollection<DailyTransactionTypeSettingChartOfAccountViewModel> _chartOfAccountsSettings;

		private readonly DailyTransactionTypeSettingService _dailyTransactionTypeSettingService;
		private readonly MessageDialog _messageDialog;

		public DailyTransactionTypeSettingsWarehouseViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager,
			Messenger messenger,
			DailyTransactionTypeSettingService dailyTransactionTypeSettingService,
			MessageDialog messageDialog)
			: base(validationManager, viewParams, navigationManager, messenger)
		{
			_dailyTransactionTypeSettingService = dailyTransactionTypeSettingService;
			_messageDialog = messageDialog;
		}

		public DailyTransactionTypeSettingsViewModel ParentViewModel
		{
			get { return _parentViewModel?.Target; }
			set { _parentViewModel = new WeakReferenceEx<DailyTransactionTypeSettingsViewModel>(value); }
		}

		public string WarehouseName
		{
			get { return Warehouse?.Name; }
		}

		public WarehouseDto Warehouse
		{
			get { return _warehouse; }
			set
			{
				_warehouse = value;
				RaisePropertyChanged(() => Warehouse);
				// WarehouseName is derived from Warehouse, so it is raised as well.
				RaisePropertyChanged(() => WarehouseName);
			}
		}

		public CustomerShortDto Customer { get; set; }
		public ItemClassDto ItemClass { get; set; }

		public bool Default
		{
			get { return _default; }
			set { SetDefault(value); }
		}

		private void SetDefault(bool value)
		{
			_default = value;
			RaisePropertyChanged(() => Default);
			// CanSave reads Default, so the parent is told to re-evaluate whether saving is
			// allowed.
			ParentViewModel?.RaiseCanExecuteChanged();
		}

		public ObservableCollection<DailyTransactionTypeSettingItemViewModel> Settings
		{
			get { return _settings; }
			set
			{
				_settings = value;
				RaisePropertyChanged(() => Settings);
			}
		}

		public ObservableCollection<DailyTransactionTypeSettingChartOfAccountViewModel> ChartOfAccountsSettings
		{
			get { return _chartOfAccountsSettings; }
			set
			{
				_chartOfAccountsSettings = value;
				RaisePropertyChanged(() => ChartOfAccountsSettings);
			}
		}

		protected override async Task<bool> Save(BaseChildControl window)
		{
			// Without a selected warehouse, saving is only allowed as the Default setting.
			if (_parentViewModel.Target.SelectedWarehouse == null && !Default)
			{
				return false;
			}

			// Stops a second save from starting while one is still in progress.
			if (IsDataLoading)
			{
				return false;
			}

			IsDataLoading = true;

			WarehouseDto warehouse = _parentViewModel.Target.SelectedWarehouse;

			// Default always saves with a null warehouse: selected warehouse X with Default set
			// gives null, X without Default gives X.
			if (Default && _parentViewModel.Target.SelectedWarehouse != null)
			{
				warehouse = null;
			}

			// The lambda changes each row's Model in place, and ToList forces it to run, so the
			// list holds those same model objects.
			var settingList = Settings.Select(x =>
			{
				x.Model.Warehouse = warehouse;
				x.Model.CustomerType = ParentViewModel.CustomerType;
				x.Model.Customer = ParentViewModel.SelectedCustomer;
				x.Model.ItemClass = ParentViewModel.SelectedItemClass;
				return x.Model;
			}).ToList();

			var chartOfAccountSettingList = ChartOfAccountsSettings.Select(x =>
			{
				x.Model.Warehouse = warehouse;
				x.Model.CustomerType = ParentViewModel.CustomerType;
				x.Model.Customer = ParentViewModel.SelectedCustomer;
				x.Model.ItemClass = ParentViewModel.SelectedItemClass;
				return x.Model;
			}).ToList();

			// Rejected only when neither kind has a selection: a single row with an Item set is
			// enough, even if every ChartOfAccount is null.
			if (settingList.All(x => x.Item == null))
			{
				if (chartOfAccountSettingList.All(x => x.ChartOfAccount == null))
				{
					_messageDialog.Show("Please select any items for save", MessageType.Info);

					// This early return is outside the try/finally, so the flag is cleared by
					// hand.
					IsDataLoading = false;

					return false;
				}
			}

			// Item settings come first, then chart-of-account settings, all sent in one SaveList
			// call.
			settingList = settingList.Concat(chartOfAccountSettingList).ToList();

			// IsDataLoading is cleared whether SaveList and RefreshData succeed or throw.
			try
			{
				await _dailyTransactionTypeSettingService.SaveList(settingList);
				// Skipped if SaveList throws, so the parent is only refreshed after a successful
				// save.
				await _parentViewModel.Target.RefreshData();
			}
			finally
			{
				IsDataLoading = false;
			}

			return true;
		}

		protected override bool CanSave(BaseChildControl window)
		{
			// Example: with a warehouse selected but ShowCustomer set and no customer chosen, this
			// returns false.
			return (_parentViewModel.Target.SelectedWarehouse != null || Default) &&
				   (!_parentViewModel.Target.ShowCustomer || _parentViewModel.Target.SelectedCustomer != null);
		}
	}
}
