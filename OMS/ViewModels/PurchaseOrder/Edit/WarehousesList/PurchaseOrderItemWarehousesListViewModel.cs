/*
 * Panel view model that splits a purchase-order item's quantity into warehouse and customer rows,
 * or builds one set of rows to apply to many items in bulk mode. InitData takes a
 * PurchaseOrderWarehousesModel and fills Items. Outside bulk mode, one row is marked default and
 * holds whatever quantity the other rows leave over. Removing rows calls
 * RecalculateDefaultWarehouseQty to rebalance that default row. Apply writes the rows back into
 * the item models and closes the panel; ClearDataInternal resets everything to an empty, view
 * state.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Providers;
using OMS.Domain.Base;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Shared.Common;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.PurchaseOrder.Edit.WarehousesList.Model;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.PurchaseOrder.Edit.WarehousesList
{
	public class PurchaseOrderItemWarehousesListViewModel : DetailedPanelViewModel
	{
		#region Private members

		/// <summary>
		/// Read in InitData only, to decide ShowCustomer.
		/// </summary>
		private readonly CompanySettingsProvider _companySettingsProvider;
		private PurchaseOrderItemViewModel _selectedItem;
		private ObservableRangeCollection<PurchaseOrderItemWarehousesInfoViewModel> _items;
		/// <summary>
		/// The parent order is held weakly, so ParentViewModel returns null once the target is
		/// gone.
		/// </summary>
		private WeakReferenceEx<PurchaseOrderViewModel> _parentViewModel;
		private bool _isView;
		private bool _useCartons;
		private bool _showCustomer;
		#endregion

		#region View model properties
		/// <summary>
		/// Adds an empty row; Apply is enabled only while every row validates.
		/// </summary>
		public SimpleAsyncDelegateCommand AddWarehouseCommand => GetAsyncCommand(() => AddWarehouseCommand, AddWarehouse);
		public DelegateCommand ApplyCommand => GetCommand(() => ApplyCommand, Apply, CanApply);

		public bool IsView
		{
			get => _isView;
			private set
			{
				_isView = value;
				RaisePropertyChanged(() => IsView);
			}
		}

		public bool UseCartons
		{
			get => _useCartons;
			private set
			{
				_useCartons = value;
				RaisePropertyChanged(() => UseCartons);
			}
		}

		public bool ShowCustomer
		{
			get => _showCustomer;
			private set
			{
				_showCustomer = value;
				RaisePropertyChanged(() => ShowCustomer);
			}
		}

		public PurchaseOrderViewModel ParentViewModel
		{
			get => _parentViewModel?.Target;
			set => _parentViewModel = new WeakReferenceEx<PurchaseOrderViewModel>(value);
		}

		public PurchaseOrderItemViewModel SelectedItem
		{
			get => _selectedItem;
			private set
			{
				_selectedItem = value;
				RaisePropertyChanged(() => SelectedItem);
			}
		}

		public ObservableRangeCollection<PurchaseOrderItemWarehousesInfoViewModel> Items
		{
			get => _items;
			private set
			{
				_items = value;
				RaisePropertyChanged(() => Items);
			}
		}

		#endregion

		#region Models
		/// <summary>
		/// Set by InitData and cleared on destroy; Apply and the rebalance read IsBulkApplyMode
		/// from it.
		/// </summary>
		protected PurchaseOrderWarehousesModel InputModel { get; set; }




		#endregion

		#region Constructors and destructors
		public PurchaseOrderItemWarehousesListViewModel(
			IValidationManager validationManager,
			ViewParams viewParams,
			NavigationManager navigationManager,
			Messenger messenger,
			CompanySettingsProvider companySettingsProvider) : base(validationManager, viewParams, navigationManager, messenger)
		{
			Items = new ObservableRangeCollection<PurchaseOrderItemWarehousesInfoViewModel>();
			_companySettingsProvider = companySettingsProvider;
		}
		#endregion

		#region Public methods
		/// <summary>
		/// The default row takes back the removed quantity: with item Qty 10, default 3 and another
		/// row 7, removing the 7 row leaves the default at 10.
		/// </summary>
		public void Remove(PurchaseOrderItemWarehousesInfoViewModel viewModel)
		{
			Items.Remove(viewModel);
			RecalculateDefaultWarehouseQty();
		}

		/// <summary>
		/// Outside bulk mode the default row gets item Qty minus the sum of valid non-default rows,
		/// floored at 0. For example, Qty 10 with rows 4 and 3 gives 3, and rows 8 and 5 give 0.
		/// Command states are refreshed in every case.
		/// </summary>
		public void RecalculateDefaultWarehouseQty()
		{
			if (InputModel == null || InputModel.IsBulkApplyMode)
			{
				this.RaiseCanExecuteChanged();
				return;
			}


			// Rows that fail validation are ignored, so a half-typed row does not shrink the
			// default.
			var qty = Items.Where(x => !x.IsDefault && x.Validate() == ValidationResult.Successful).Sum(x => x.Qty);
			var defaultQty = _selectedItem.Qty - qty;
			if (defaultQty < 0)
			{
				defaultQty = 0;
			}

			var defaultItem = Items.First(x => x.IsDefault);
			defaultItem.Qty = defaultQty;
			defaultItem.RecalculateCartons();
			this.RaiseCanExecuteChanged();
		}



		#endregion

		#region Protected methods
		/// <summary>
		/// Drops the input model and selected item after base cleanup.
		/// </summary>
		protected override void DestroyInternal()
		{
			base.DestroyInternal();

			InputModel = null;
			_selectedItem = null;
		}

		/// <summary>
		/// Any param that is not a PurchaseOrderWarehousesModel leaves the panel unchanged.
		/// </summary>
		protected override async Task InitData(object param)
		{
			if (param is not PurchaseOrderWarehousesModel model)
			{
				return;
			}

			var companySettings = await _companySettingsProvider.Get();
			ShowCustomer = companySettings.ShowCustomerInItemStoreInfoOnPurchaseOrder;
			InputModel = model;
			if (!InputModel.IsBulkApplyMode)
			{
				// Single mode edits only the first item; a missing, empty or fixed-quantity item
				// clears the panel instead.
				var purchaseOrderItem = InputModel.PurchaseOrderItems?.FirstOrDefault();
				if (purchaseOrderItem == null || purchaseOrderItem.IsEmptyItem || !purchaseOrderItem.CanChangeQty)
				{
					ClearDataInternal();
					return;
				}

				SelectedItem = purchaseOrderItem;
				UseCartons = SelectedItem.ParentViewModel.UseCartons;
				// IsView is only ever cleared here and in the null-infos branch; ClearDataInternal
				// sets it back to true.
				if (!SelectedItem.HasWarehouseInfosOnInit || SelectedItem.ParentViewModel.PurchaseOrderStatus == Shared.Common.Enums.PurchaseOrder.PurchaseOrderStatus.Created)
				{
					IsView = false;
				}

				if (SelectedItem.Model.WarehouseInfos != null)
				{
					// Unallocated quantity, floored at 0. For example, Qty 10 with stored infos 4
					// and 3 gives 3, which the default row will carry.
					var remainingQty = _selectedItem.Qty - SelectedItem.Model.WarehouseInfos.Sum(x => x.Qty);
					if (remainingQty < 0)
					{
						remainingQty = 0;
					}
					var viewModels = new List<PurchaseOrderItemWarehousesInfoViewModel>();
					if (SelectedItem.Model.WarehouseInfos?.Any() == true)
					{
						foreach (var item in SelectedItem.Model.WarehouseInfos)
						{
							var modelItem = DependencyLocatorBase.Resolve<PurchaseOrderItemWarehousesInfoViewModel>();
							modelItem.Model = item;
							modelItem.QtyPerCarton = purchaseOrderItem.QtyCasePack;
							modelItem.SetNumberOfCartons(purchaseOrderItem.CasePack);
							modelItem.ParentViewModel = this;
							modelItem.RecalculateCartons();

							// A stored row becomes the default when its warehouse is the order's
							// selected one and it has no customer id; it then absorbs the
							// remaining quantity.
							if (ParentViewModel.SelectedWarehouse != null && modelItem.Warehouse.Id == ParentViewModel.SelectedWarehouse.Id && modelItem.Customer?.Id is not { })
							{
								modelItem.IsDefault = true;
								modelItem.Qty += remainingQty;
							}

							viewModels.Add(modelItem);
						}

						Items = new ObservableRangeCollection<PurchaseOrderItemWarehousesInfoViewModel>(viewModels);
						if (Items.All(x => !x.IsDefault))
						{
							// With no default row found, a new one at the order's warehouse is
							// placed first. The early return skips the sort below, since the
							// insert already puts it at index 0.
							if (remainingQty > 0 || !IsView)
							{
								//намагаємось додати дефолтний склад тільки якщо qty > 0 або склад не відкрито (можливо створення нового замовлення)
								var viewModel = DependencyLocatorBase.Resolve<PurchaseOrderItemWarehousesInfoViewModel>();
								viewModel.ParentViewModel = this;
								viewModel.IsDefault = true;
								viewModel.Model = new PurchaseOrderItemWarehousesInfo();
								viewModel.Warehouse = new NameDto
								{
									Id = ParentViewModel.SelectedWarehouse.Id,
									Name = ParentViewModel.SelectedWarehouse.Name
								};
								viewModel.QtyPerCarton = purchaseOrderItem.QtyCasePack;
								viewModel.Qty = remainingQty;
								viewModel.RecalculateCartons();
								await viewModel.Initialize();
								Items.Insert(0, viewModel);
								return;
							}
						}

						//сортуємо так, щоб рядок за замовчуванням був першим
						Items = new ObservableRangeCollection<PurchaseOrderItemWarehousesInfoViewModel>(Items.OrderByDescending(x => x.IsDefault));
					}
					else
					{
						// Infos exist but are empty, so a single default row gets the item's full
						// quantity at the order's selected warehouse.
						var viewModel = DependencyLocatorBase.Resolve<PurchaseOrderItemWarehousesInfoViewModel>();
						viewModel.ParentViewModel = this;
						viewModel.IsDefault = true;
						await viewModel.Initialize();

						viewModel.Qty = _selectedItem.Qty;
						viewModel.QtyPerCarton = _selectedItem.QtyCasePack;
						viewModel.SetNumberOfCartons(purchaseOrderItem.CasePack);
						viewModel.Warehouse = new NameDto
						{
							Id = ParentViewModel.SelectedWarehouse.Id,
							Name = ParentViewModel.SelectedWarehouse.Name
						};
						Items = new ObservableRangeCollection<PurchaseOrderItemWarehousesInfoViewModel> { viewModel };
					}
				}
				else
				{
					// No infos at all: the split starts editable with one default row at the input
					// model's warehouse, holding the full quantity.
					IsView = false;
					var defaultIvm = DependencyLocatorBase.Resolve<PurchaseOrderItemWarehousesInfoViewModel>();
					defaultIvm.Model = new PurchaseOrderItemWarehousesInfo
					{
						Warehouse = model.Warehouse
					};
					defaultIvm.ParentViewModel = this;
					defaultIvm.IsDefault = true;
					defaultIvm.Qty = _selectedItem.Qty;
					defaultIvm.QtyPerCarton = _selectedItem.QtyCasePack;
					defaultIvm.SetNumberOfCartons(purchaseOrderItem.CasePack);
					defaultIvm.Warehouse = model.Warehouse;
					await defaultIvm.Initialize();
					Items.Add(defaultIvm);
				}
			}
			else
			{
				ClearDataInternal();
			}
		}
		#endregion

		#region Commands
		/// <summary>
		/// The new row has no quantity yet. In bulk mode SelectedItem is null, so its carton size
		/// is null.
		/// </summary>
		private async Task AddWarehouse()
		{
			var newItem = DependencyLocatorBase.Resolve<PurchaseOrderItemWarehousesInfoViewModel>();
			newItem.ParentViewModel = this;
			newItem.QtyPerCarton = SelectedItem?.QtyCasePack;
			await newItem.Initialize();
			Items.Add(newItem);
			this.RaiseCanExecuteChanged();
		}

		/// <summary>
		/// IsView ends true here, the state InitData tests before adding an empty default row.
		/// </summary>
		protected override void ClearDataInternal()
		{
			//повністю очищаємо вміст за замовчуванням
			SelectedItem = null;
			Items = new ObservableRangeCollection<PurchaseOrderItemWarehousesInfoViewModel>();
			IsView = true;
		}

		private void Apply()
		{
			// Bulk mode merges the panel rows into every item's infos.
			if (InputModel.IsBulkApplyMode)
			{
				// Total of all rows, used only to raise an item's quantity.
				var qty = Items.Sum(x => x.Qty);
				foreach (var items in InputModel.PurchaseOrderItems)
				{
					if (items.Model.WarehouseInfos == null)
					{
						items.Model.WarehouseInfos = new List<PurchaseOrderItemWarehousesInfo>();
					}

					var remainingItems = new List<PurchaseOrderItemWarehousesInfo>();
					foreach (var warehouseInfoItem in Items)
					{
						if (warehouseInfoItem.Warehouse == null && warehouseInfoItem.Customer != null)
						{
							//do not apply customers to the header of order
							warehouseInfoItem.Warehouse = InputModel?.Warehouse;
						}

						// Rows match stored infos by warehouse id and customer id, where two null
						// ids count as equal. A match gets its quantity overwritten; otherwise a
						// new info is created from the row's values.
						var existing = items.Model.WarehouseInfos.FirstOrDefault(x => x.Warehouse?.Id == warehouseInfoItem.Warehouse?.Id && x.Customer?.Id == warehouseInfoItem.Customer?.Id);
						if (existing == null)
						{
							existing = new PurchaseOrderItemWarehousesInfo
							{
								Warehouse = warehouseInfoItem.Warehouse,
								Customer = warehouseInfoItem.Customer,
								Qty = warehouseInfoItem.Qty
							};
							items.Model.WarehouseInfos.Add(existing);
						}
						else
						{
							existing.Qty = warehouseInfoItem.Qty;
						}

						remainingItems.Add(existing);
					}

					// Item quantity is only raised, never lowered. With rows 3 and 4, an item of 5
					// becomes 7 while an item of 10 stays 10.
					if (qty > items.Qty)
					{
						items.Qty = qty;
					}

					// Stored infos with no matching row are dropped, because only the matched or
					// created ones are kept.
					items.Model.WarehouseInfos = remainingItems;
				}
			}
			else
			{
				foreach (var item in Items)
				{
					if (item.Warehouse == null && item.Customer != null)
					{
						//do not apply customers to the header of order
						item.Warehouse = InputModel?.Warehouse;
					}
				}

				// Single mode stores the rows' own Model objects and sets the item quantity to
				// their sum, which can lower it. For example, rows of 4 and 6 give Qty 10.
				_selectedItem.Model.WarehouseInfos = Items.Select(x => x.Model).ToList();
				var realQty = Items.Sum(x => x.Qty);
				_selectedItem.Qty = realQty;
			}

			ClosePanel();
		}

		/// <summary>
		/// True for an empty list as well, since All holds vacuously.
		/// </summary>
		private bool CanApply()
		{
			return Items.All(x => x.Validate() == ValidationResult.Successful);
		}
		#endregion
	}
}
