/*
 * Lets the user pick expense items from a searchable list. The selection is linked to a bill, a
 * vendor item or a vendor expense, or handed back to the caller. Parameters read in
 * InitViewParamsInternal fix the mode and the reference id. Initialization then loads the list,
 * and each change to Search reloads it. Save collects the checked items, sends them to the service
 * for the mode and closes the window with a non-cancel result.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Bill;
using OMS.Domain.Models.Item;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums.Item;
using OMS.Remote.Services;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.Item {
	public partial class LinkedExpensesViewModel : BaseViewModel {
		private readonly LinkedExpensesService _linkedExpensesService;
		private readonly VendorLinkedExpensesService _vendorLinkedExpensesService;

		/// <summary>
		/// Starts empty so Items is never null before the first load finishes.
		/// </summary>
		private ObservableCollection<ExpenseItemModel> _items = new ObservableCollection<ExpenseItemModel>();
		private string _search;

		private long? _expenseReferenceId;
		private LinkedExpensesTypes _type;
		private bool _isBillLinking;
		private bool _isItem;

		private IList<BillItemModel> _mergedItems;

		public LinkedExpensesViewModel(NavigationManager navigationManager, LinkedExpensesService linkedExpensesService,
			ViewParams viewParams, Messenger messenger, VendorLinkedExpensesService vendorLinkedExpensesService)
			: base(navigationManager, messenger, viewParams) {
			_linkedExpensesService = linkedExpensesService;
			_vendorLinkedExpensesService = vendorLinkedExpensesService;
		}

		protected override void InitViewParamsInternal() {
			_isBillLinking = ViewParams.Get<bool>("IsBillLinking");
			_isItem = ViewParams.Get<bool>("IsItem");

			// When both are given, ItemId wins over ExpenseId; with neither, the reference stays
			// null and Save returns the selection instead of storing it.
			if (ViewParams.HasValue<long?>("ItemId"))
				_expenseReferenceId = ViewParams.Get<long?>("ItemId");
			else if (ViewParams.HasValue<long?>("ExpenseId"))
				_expenseReferenceId = ViewParams.Get<long?>("ExpenseId");

			if (ViewParams.HasValue<IList<BillItemModel>>("MergedItems"))
				_mergedItems = ViewParams.Get<IList<BillItemModel>>("MergedItems");

			// The type is read only for bill linking, and only the bill-linking calls use it.
			if (_isBillLinking)
				_type = ViewParams.Get<LinkedExpensesTypes>("LinkedExpenseType");
		}

		public ObservableCollection<ExpenseItemModel> Items {
			get { return _items; }
		}

		public string Search {
			get { return _search; }
			// Each assignment starts a new reload without awaiting the previous one.
			set { _search = value; RaisePropertyChanged(() => Search); SearchItemsByNameAsync(); }
		}

		public DelegateCommand SaveCommand {
			get { return GetCommand(() => SaveCommand, (BaseChildControl window) => Save(window), null); }
		}

		public DelegateCommand ClearSearchCommand {
			get { return GetCommand(() => ClearSearchCommand, () => ClearSearch(), null); }
		}

		protected override async Task<bool> InitializeInternal() {
			await base.InitializeInternal();
			SearchItemsByNameAsync();

			return true;
		}

		private async void Save(BaseChildControl window) {
			// The selection is captured before any await, so a later reload of Items does not
			// change which items are saved.
			List<ExpenseItemModel> selectedItems = Items.Where(x => x.IsSelected).ToList();
			CloseParameter dialogResult = new CloseParameter { IsCancel = false };

			if (_expenseReferenceId != null) {
				if (_isBillLinking) {
					Wait(true);

					try {
						// With merged bill items, the same selection is saved once under each
						// item's id, and the reference id is not used. For example, three merged
						// items give three Save calls.
						if (_mergedItems != null && _mergedItems.Count > 0) {
							foreach (var billItem in _mergedItems) {
								await _linkedExpensesService.Save(selectedItems, billItem.Id!.Value, _type);
							}
						}
						else {
							await _linkedExpensesService.Save(selectedItems, _expenseReferenceId, _type);
						}
					}
					finally {
						// Runs even when a save throws, so the wait state is always switched off.
						Wait(false);
					}
				}
				else if (_isItem) {
					// An item reference is passed as the second argument with the third null; an
					// expense reference below swaps the two.
					await _vendorLinkedExpensesService.Save(selectedItems, _expenseReferenceId!.Value, null);
				}
				else {
					await _vendorLinkedExpensesService.Save(selectedItems, null, _expenseReferenceId!.Value);
				}
			}
			else {
				// With no reference nothing is stored, and the caller receives the checked items
				// through the close result.
				dialogResult.Result = Items.Where(x => x.IsSelected).ToList();
			}

			NavigationManager.CloseWindow(window, dialogResult);
		}

		private void ClearSearch() {
			// Goes through the property so the list reloads with no filter.
			Search = null;
		}

		/// <summary>
		/// Loads the expense items matching Search: bill linking searches the linked expenses of the
		/// reference, otherwise the vendor credit expenses (the credit item id only when linking an item).
		/// </summary>
		private async void SearchItemsByNameAsync() {
			var items = _isBillLinking
				? await _linkedExpensesService.SearchExpenseItemsByNameAsync(Search, _expenseReferenceId, _type)
				: await _vendorLinkedExpensesService.SearchExpenseItemsByName(Search, _isItem ? _expenseReferenceId : null);
			// A new collection replaces the old one, so the change notification for Items is what
			// lets the view pick it up.
			_items = new ObservableCollection<ExpenseItemModel>(items);
			RaisePropertyChanged(() => Items);
		}
	}
}
