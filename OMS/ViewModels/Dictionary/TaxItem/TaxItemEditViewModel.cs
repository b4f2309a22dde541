/*
 * Edits one tax item: it loads the item by an optional Id, edits Name and TaxRate under rule
 * attributes, checks name uniqueness with the server and saves. Each Name change starts a server
 * check whose result, IsNameUnique, is what the ServerUniqueRule reads; Name is then revalidated
 * and command states are refreshed. Save stores the model and broadcasts AddedTaxItem, which the
 * tax item list registers for so it can refresh. Vendors fills page by page from searches over
 * active vendors.
 */
using Microsoft.VisualStudio.Threading;
using MireDex.Client.Commands;
using OMS.Attributes;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Taxes;
using OMS.Models.Shared.Vendor;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Interfaces;
using OMS.Resources;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Linq;
using System.Threading.Tasks;
using OMS.Shared.Common.Enums;
using MireDex.Client.Utils;

namespace OMS.ViewModels.Dictionary.TaxItem
{
	public class TaxItemEditViewModel : EditViewModel<TaxItemDto>
	{
		private readonly TaxItemService _taxItemService;
		private readonly VendorService _vendorService;

		public TaxItemEditViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, TaxItemService taxItemService, VendorService vendorService)
			: base(validationManager, viewParams, navigationManager, messenger)
		{
			_taxItemService = taxItemService;
			_vendorService = vendorService;
		}

		public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand => GetAsyncCommand(() => SearchVendorsByNameCommand, SearchVendorsByName);

		#region Properties

		[RequiredRule(Order = 0)]
		[ServerUniqueRule(Order = 1, IsUniqueProperty = nameof(IsNameUnique), ErrorMessage = "Name is not unique.")]
		[StringLengthRule(50, Order =2)]
		public string Name
		{
			get => Model.Name;
			set
			{
				SetProperty(() => Name, () => Model.Name, Model, value);
				// Not awaited; the check finishes later and revalidates Name when the server
				// answers.
				ValidateNameUniqueAsync().Forget();
			}
		}

		[RequiredRule(Order = 0)]
		[NumericMaxValueRule(MaxValue = 100)]
		public decimal TaxRate
		{
			get => Model.TaxRate;
			set => SetProperty(() => TaxRate, () => Model.TaxRate, Model, value);
		}

		public TaxType TaxType
		{
			get => Model.TaxType;
		}

		public TaxLevel TaxLevel
		{
			get => Model.TaxLevel;
		}

		private ObservableRangeCollection<VendorListDto> _vendors;
		public ObservableRangeCollection<VendorListDto> Vendors
		{
			get => _vendors;
			private set => SetProperty(ref _vendors, value);
		}

		public VendorListDto SelectedVendor
		{
			get => Model.Vendor;
		}

		public bool IsInactive
		{
			get => Model.IsInactive;
		}

		/// <summary>
		/// Starts false, so a name counts as not unique until the first check returns.
		/// </summary>
		private bool _isNameUnique = false;
		public bool IsNameUnique
		{
			get => _isNameUnique;
			private set => SetProperty(ref _isNameUnique, value);
		}

		#endregion

		protected override void InitViewParamsInternal()
		{
			if (ViewParams.HasValue<long?>("Id"))
			{
				Id = ViewParams.Get<long?>("Id");
			}
		}

		protected override async Task<bool> InitializeInternal()
		{
			if (!await base.InitializeInternal()) { return false; }

			// Called with a null Id for a new item too, and the returned model is then used as the
			// new item.
			Model = await _taxItemService.GetByIdAsync(Id);
			if (Id == null)
			{
				// A new item gets Fixed and OnTotal as defaults, since TaxType and TaxLevel have
				// no setters in this view model.
				Model.TaxType = TaxType.Fixed;
				Model.TaxLevel = TaxLevel.OnTotal;
			}
			else
			{
				// Seeds the vendor list with the item's own vendor so it is present before any
				// search; it is written to the field, so no change notification is raised.
				_vendors = new ObservableRangeCollection<VendorListDto>(new[] { Model.Vendor });
			}
			
			// Awaited before Validate so the uniqueness rule sees the server's answer rather than
			// the initial false.
			await ValidateNameUniqueAsync();
			
			Validate();
			return true;
		}

		protected override async Task<bool> Save(BaseChildControl window)
		{
			// Keeps the model returned by the server, which the message below then carries.
			Model = await _taxItemService.SaveAsync(Model);
			Messenger.Send(EventMessageTypes.AddedTaxItem, Model);
			return true;
		}

		private async Task ValidateNameUniqueAsync()
		{
			if (string.IsNullOrEmpty(Name))
			{
				// An empty name is treated as unique, so only the Required rule reports it and no
				// server call is made.
				IsNameUnique = true;
				Validate(() => Name);
				RaiseCanExecuteChanged();
				return;
			}

			IsNameUnique = await _taxItemService.NameUnique(Id, Name);
			Validate(() => Name);
			RaiseCanExecuteChanged();
		}

		private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
		{
			var vendors = await _vendorService.SearchVendors(VendorBaseFilter.FromNameFilter(filter.GetNameFilter(), ActiveState.Active));
			// Skip 0 starts a new search and replaces the list; a later page is appended to it.
			if (filter.Skip == 0)
			{
				Vendors = new ObservableRangeCollection<VendorListDto>(vendors);
			}
			else
			{
				Vendors.AddRange(vendors);
			}

			// False when the page came back empty.
			return vendors.Any();
		}
	}
}
