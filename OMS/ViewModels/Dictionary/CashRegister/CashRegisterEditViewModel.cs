/*
 * Edits one cash register record. Property setters write straight into the Model DTO, then start
 * unawaited server checks for name uniqueness, hardware assignment and register uid uniqueness.
 * Each check stores its result in a flag that the property's ServerUniqueRule reads, then
 * re-validates that property. For an existing record, InitializeInternal loads the model and
 * awaits all three checks before the base initialization runs. Picking a warehouse can fetch a
 * generated register uid, which goes through the CashRegisterUid setter and so triggers its own
 * check. Account and warehouse lookups are filled by search commands, and saving copies the
 * returned id back onto the model.
 */
using Microsoft.VisualStudio.Threading;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

using OMS.Attributes;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Dictionaries.CashRegister;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services;
using OMS.Remote.Services.ChartOfAccount;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Enums.ChartOfAccounts;
using OMS.Utils;
using OMS.Utils.Extensions;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Dictionary.CashRegister.List;

using MireDex.Client.Commands;
using MireDex.Client.Utils;

namespace OMS.ViewModels.Dictionary.CashRegister
{
	public class CashRegisterEditViewModel : EditViewModel<CashRegisterDto>
	{
		private readonly ChartOfAccountService            _chartOfAccountService;
		private readonly ICashRegisterService             _cashRegisterService;
		private          ObservableCollection<ChartOfAccountShortInfoDto> _chartOfAccounts;
		private          bool                             _isNameUnique;
		private readonly WarehouseService                 _warehouseService;
		private          bool                             _isHardwareAssigned;
		/// <summary>
		/// Starts as true, so the uid rule passes before any check has run; the name and hardware
		/// flags start false until their checks set them.
		/// </summary>
		private          bool                             _isCashRegisterUidUnique = true;
		private          ObservableRangeCollection<WarehouseDto> _warehouses;

		public CashRegisterEditViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger,
			ChartOfAccountService     chartOfAccountService,
			ICashRegisterService      cashRegisterService,
			WarehouseService          warehouseService
		) : base(validationManager, viewParams, navigationManager, messenger)
		{
			_chartOfAccountService    = chartOfAccountService;
			_cashRegisterService      = cashRegisterService;
			_warehouseService         = warehouseService;
		}
		
		public AsyncDelegateCommand<SearchFilterModel> SearchChartOfAccountsCommand => GetAsyncCommand(() => SearchChartOfAccountsCommand, SearchChartOfAccounts);

		public AsyncDelegateCommand<SearchFilterModel> SearchWarehousesCommand => GetAsyncCommand(() => SearchWarehousesCommand, SearchWarehouses);
		
		public DelegateCommand AssignHardwareIdCommand => GetCommand(() => AssignHardwareIdCommand, AssignHardwareId);
		
		public DelegateCommand UnAssignHardwareIdCommand => GetCommand(() => UnAssignHardwareIdCommand, UnAssignHardwareId);

		public bool IsNameUnique { get => _isNameUnique; set => SetProperty(() => IsNameUnique, ref _isNameUnique, value); }
		
		[RequiredRule]
		[ServerUniqueRule(Order = 1, IsUniqueProperty = nameof(IsNameUnique), ErrorMessage = "Name is not unique.")]
		public string Name
		{
			get => Model.Name;
			set
			{
				SetProperty(() => Name, () => Model.Name, Model, value);
				// Forget starts the check without awaiting it, so the setter returns at once and
				// IsNameUnique, with the validation result, updates when the server answers.
				ValidateNameUniqueAsync().Forget();
			}
		}
		
		[RequiredRule]
		public ChartOfAccountShortInfoDto ChartOfAccount { get => Model.ChartOfAccount; set => SetProperty(() => ChartOfAccount, () => Model.ChartOfAccount, Model, value); }

		public bool IsHardwareAssigned { get => _isHardwareAssigned; set => SetProperty(() => IsHardwareAssigned, ref _isHardwareAssigned, value); }
		
		/// <summary>
		/// The rule reads IsHardwareAssigned, which ValidateHardwareAssignedAsync sets to the
		/// service's HardwareAssigned result, or to true when HardwareId is empty.
		/// </summary>
		[RequiredRule(Order = 0)]
		[ServerUniqueRule(Order = 1, IsUniqueProperty = nameof(IsHardwareAssigned), ErrorMessage = "Computer assigned into another Register")]
		public string HardwareId
		{
			get => Model.HardwareId;
			set
			{
				SetProperty(() => HardwareId, () => Model.HardwareId, Model, value);
				ValidateHardwareAssignedAsync().Forget();
			}
		}
		
		public decimal? DefaultOpenBalance => Model.DefaultOpenBalance;
		
		public bool IsCashRegisterUidUnique { get => _isCashRegisterUidUnique; set => SetProperty(() => IsCashRegisterUidUnique, ref _isCashRegisterUidUnique, value); }
		
		[RequiredRule(Order = 0)]
		[ServerUniqueRule(Order = 1, IsUniqueProperty = nameof(IsCashRegisterUidUnique), ErrorMessage = "Register uid is not unique")]
		[StringLengthRule(2, null, ErrorMessage = "Max field length is 2 characters")]
		public string CashRegisterUid
		{
			get => Model.CashRegisterUid;
			set
			{
				SetProperty(() => CashRegisterUid, () => Model.CashRegisterUid, Model, value);
				ValidateCashRegisterUidUniqueAsync().Forget();
			}
		}

		public ObservableCollection<ChartOfAccountShortInfoDto> ChartOfAccounts { get => _chartOfAccounts; set => SetProperty(() => ChartOfAccounts, ref _chartOfAccounts, value); }
		
		[RequiredRule]
		[ActionRule(Action = nameof(ValidateInactiveStore),ErrorMessageCode = "StoreIsInactiveErrorMessage")]
		public WarehouseDto Warehouse
		{
			get => Model.Warehouse;
			set
			{
				SetProperty(() => Warehouse, () => Model.Warehouse, Model, value);
				// The uid lookup runs unawaited after the model already holds the new warehouse.
				TrySetCashRegisterUid(value).Forget();
			}
		}

		/// <summary>
		/// Fills the uid only when the warehouse has an id and no uid is set yet, so changing the
		/// warehouse later keeps an existing uid. For example, choosing a warehouse with Id 5 on a
		/// new record asks GetUniqueCashRegisterUid(5) and assigns the answer through the
		/// CashRegisterUid setter, which starts its uniqueness check.
		/// </summary>
		private async Task TrySetCashRegisterUid(WarehouseDto warehouse)
		{
			if (warehouse == null)
			{
				return;
			}

			if (warehouse.Id != null && string.IsNullOrEmpty(CashRegisterUid))
			{
				var uid = await _cashRegisterService.GetUniqueCashRegisterUid(warehouse.Id.Value);

				CashRegisterUid = uid;
			}
		}
		
		public ObservableRangeCollection<WarehouseDto> Warehouses { get => _warehouses; set => SetProperty(() => Warehouses, ref _warehouses, value); }

		protected override void InitViewParamsInternal()
		{
			// A null Id means a new record: InitializeInternal then skips loading and the checks.
			Id = ViewParams.Get<long?>(nameof(Id));
		}

		protected override async Task<bool> InitializeInternal()
		{
			if (Id.HasValue)
			{
				Model = await _cashRegisterService.Get(Id.Value);
				// Awaited one after another so all three flags match the loaded values before the
				// base initialization runs.
				await ValidateNameUniqueAsync();
				await ValidateHardwareAssignedAsync();
				await ValidateCashRegisterUidUniqueAsync();
			}

			return await base.InitializeInternal();
		}

		/// <summary>
		/// Only the first page is served. A non-zero Skip returns false without querying, and each
		/// new search replaces the list with cash-type accounts matching the text.
		/// </summary>
		private async Task<bool> SearchChartOfAccounts(SearchFilterModel filter)
		{
			if (filter.Skip != 0)
			{
				return false;
			}

			var data = await _chartOfAccountService.SearchByNameAndDefaultType(filter.Search, DefaultAccountTypes.Cash, false);

			ChartOfAccounts = new ObservableCollection<ChartOfAccountShortInfoDto>(data);

			return true;
		}

		protected override async Task<bool> SaveModelAsync(BaseChildControl window)
		{
			var id = await _cashRegisterService.Save(Model);

			// Writing the id back gives a newly created record its server id.
			Model.Id = id;

			return true;
		}
		
		private void AssignHardwareId()
		{
			// Assigning through the setter starts the assignment check for the new value.
			HardwareId = HardwareInfoHelper.GenerateHardwareId();
		}
		
		private void UnAssignHardwareId()
		{
			// Clearing makes the assignment check pass, leaving the RequiredRule to report the
			// empty value.
			HardwareId = null;
		}

		private async Task ValidateNameUniqueAsync()
		{
			// An empty name counts as unique, so only the RequiredRule reports it.
			if (string.IsNullOrEmpty(Name))
			{
				IsNameUnique = true;
			}
			else
			{
				// Passes Id, which is null for a new record, together with the name.
				var isUnique = await _cashRegisterService.NameUnique(Id, Name);

				IsNameUnique = isUnique;
			}

			Validate(() => Name);
			// Refreshes command availability, since the save state can depend on this validation.
			RaiseCanExecuteChanged();
		}
		
		private async Task ValidateHardwareAssignedAsync()
		{
			if (string.IsNullOrEmpty(HardwareId))
			{
				IsHardwareAssigned = true;
			}
			else
			{
				var assigned = await _cashRegisterService.HardwareAssigned(Id, HardwareId);

				IsHardwareAssigned = assigned;
			}

			Validate(() => HardwareId);
			RaiseCanExecuteChanged();
		}

		private async Task<bool> SearchWarehouses(SearchFilterModel filter)
		{
			var data = await _warehouseService.Search(filter.GetNameFilter());
			
			// Skip 0 starts a new list; any other Skip appends that page to the current one.
			if(filter.Skip == 0)
				Warehouses = new ObservableRangeCollection<WarehouseDto>(data);
			else
				Warehouses.AddRange(data);

			// Reports whether the page returned any rows.
			return data.Any();
		}
		
		private async Task ValidateCashRegisterUidUniqueAsync()
		{
			if (string.IsNullOrEmpty(CashRegisterUid))
			{
				IsCashRegisterUidUnique = true;
				
				Validate(() => CashRegisterUid);

				return;
			}

            // Uses Model.Id and the selected warehouse id, or null when no warehouse is chosen.
            var isUnique = await _cashRegisterService.CashRegisterUidUnique(Model.Id, CashRegisterUid, Warehouse?.Id);

            IsCashRegisterUidUnique = isUnique;

            Validate(() => CashRegisterUid);

            RaiseCanExecuteChanged();
		}

		private bool ValidateInactiveStore()
		{
			// A missing warehouse passes this rule and is reported by the RequiredRule instead.
			// Otherwise an inactive warehouse fails it.
			if (Warehouse == null)
			{
				return true;
			}

			return !Warehouse.IsInactive;
		}
	}
}
