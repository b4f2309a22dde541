/*
 * Wraps one scan exception record as an editable row of the exception list, showing its scanned
 * fields read-only and letting the user resolve it by choosing a selling item. Item lookup pages
 * search results from the item service into Items. A quick-create path opens the item editor
 * prefilled from the scan, loads the new item and selects it. Choosing an item writes it into the
 * model, marks the row changed and tells the parent list. Checkbox changes go through SetSelection
 * so the parent re-checks its commands.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.ScanLog;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.Item.Params;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Navigation;
using OMS.Remote.Services.Item;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.ScanLog;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Item.ScanLogHistory
{
    public class ScanExceptionItemViewModel : EditViewModel<ScanExceptionModel>, IBaseListItemModel, IIdModel, ISelectableItemViewModel
    {
        private bool _selected;
        /// <summary>
        /// Read through ParentViewModel's Target, so most callers use ?. for the case where no
        /// parent is set.
        /// </summary>
        private WeakReferenceEx<ScanExceptionListViewModel> _parentViewModel;
        private ObservableRangeCollection<SellingItemModel> _items = new ObservableRangeCollection<SellingItemModel>();
        private SellingItemModel _selectedItem;
        private bool _canSelectItem;
        private readonly ItemService _itemService;
        private readonly NavigationExplorer _navigationExplorer;

        public ScanExceptionItemViewModel(IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger, 
            ItemService itemService, 
            NavigationExplorer navigationExplorer)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _itemService = itemService;
            _navigationExplorer = navigationExplorer;
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchItemsByNameCommand
        {
            get
            {
                return GetAsyncCommand(() => SearchItemsByNameCommand, SearchItemsByNameAsync);
            }
        }

        public AsyncDelegateCommand<string> AddNewItemOrderCommand
        {
            get
            {
                return GetAsyncCommand(() => AddNewItemOrderCommand, AddNewItem);
            }
        }
        
        public DelegateCommand OpenSerialNumbersCommand
        {
            get { return GetCommand(() => OpenSerialNumbersCommand, OpenSerialNumbers); }
        }

        public bool CanSelectItem
        {
            get { return _canSelectItem; }
            set { SetProperty(() => CanSelectItem, ref _canSelectItem, value); }
        }

        public bool Selected
        {
            get { return _selected; }
            set { SetSelection(value); }
        }

        public ScanExceptionListViewModel ParentViewModel
        {
            get { return _parentViewModel?.Target; }
            set { _parentViewModel = new WeakReferenceEx<ScanExceptionListViewModel>(value); }
        }

        public ObservableRangeCollection<SellingItemModel> Items
        {
            get { return _items; }
            set { SetProperty(() => Items, ref _items, value); }
        }

        public long? ItemId
        {
            get { return SelectedItem?.Id; }
        }

        public SellingItemModel SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                // A picked item resolves the row, and the list hands it to the other ticked open rows.
                if (!SetProperty(() => SelectedItem, ref _selectedItem, value)) return;
                // The model's item and id follow the selection, and a null selection clears both;
                // an equal value returns earlier, so nothing is marked changed twice.
                Model.Item = value;
                Model.ItemId = value?.Id;
                HasChanges = true;
                RaisePropertyChanged(() => ItemId);
                // The parent is told last, after the model holds the new item.
                ParentViewModel?.UpdateCheckedItems(this);
            }
        }

        public bool HasChanges { get; set; }

        public DateTime CreateDate => Model.CreateDate;
        public string ItemDescription => Model.ItemDescription;
        public string UnitOfMeasure => Model.UnitOfMeasure;
        public decimal ScannedQty => Model.ScannedQty;
        public decimal? CasePack => Model.CasePack;
        public decimal? QtyCasePack => Model.QtyCasePack;
        public decimal? PiecesPerUnit => Model.PiecesPerUnit;
        public decimal? CasePerPallet => Model.CasePerPallet;
        public decimal? NumberOfPallets => Model.NumberOfPallets;
        public decimal TotalUnits => Model.TotalUnits;
        public string Location => Model.Location?.Name;
        public string SearchTerm => Model.SearchTerm;
        public string ExceptionLog => Model.ExceptionLog;
        public string SecondaryLog => Model.SecondaryLog;
        public string ManufacturerPartNumber => Model.ManufacturerPartNumber;
        public decimal? LooseQty => Model.LooseQty;
        public long? ImageId => Model.ImageId;
        public ScanLogType Type => Model.Type;
        public string PalletName => Model.PalletName;
        public string PalletTo => Model.PalletToName;
        public DateTime? ExpirationDate => Model.ExpirationDate;
        public decimal? Length => Model.Length;
        public decimal? Width => Model.Width;
        public decimal? Height => Model.Height;
        public string LotNumber => Model.LotNumber;
        /// <summary>
        /// Null SerialNumbers makes the lifted comparison false, so no list and an empty list both
        /// read as false.
        /// </summary>
        public bool HasSerialNumber => Model.SerialNumbers?.Count > 0;

        /// <summary>
        /// Each present dimension is appended with its label; for example Length 12.5, Width null,
        /// Height 3 gives "L: 12.5; H: 3". A trailing "; " stays when Height is null, and with this
        /// format a zero prints as nothing after its label.
        /// </summary>
        public string Size
        {
            get
            {
                var size = new StringBuilder();
                if (Length != null)
                    size.Append($"L: {Length:##.###}; ");
                if (Width != null)
                    size.Append($"W: {Width:##.###}; ");
                if (Height != null)
                    size.Append($"H: {Height:##.###}");

                return size.ToString();
            }
        }

        public decimal? ItemWeight => Model.ItemWeight;

        /// <summary>
        /// Only the first custom dictionary entry is shown; null when there are none.
        /// </summary>
        public string CustomDictionaryValue => Model.CustomDictionaries?.FirstOrDefault()?.Value?.Name;

        public ScanLogExceptionStatus Status => Model.Status;
        public ScanLogActionType ActionType => Model.ActionType;
        public string User => Model.User;

        private async Task<bool> SearchItemsByNameAsync(SearchFilterModel filter)
        {
            var items = await _itemService.Search(new SellingItemFilter(filter.Search, filter.Skip, filter.Take)
            {
                IncludeAssemblyItems = true
            });
            // Skip 0 starts a new search and replaces the collection; later pages append to it.
            if (filter.Skip == 0)
                Items = new ObservableRangeCollection<SellingItemModel>(items);
            else Items.AddRange(items);

            // An empty page returns false, telling the caller no more results came back.
            return items.Any();
        }
        
        private async Task<bool> AddNewItem(string value)
        {
            // The parent shows its busy state around the editor and the item load that follow.
            ParentViewModel.Wait(true);
            // Id is cleared and the prefill model is passed through the shared ViewParams, built
            // from the scan's search term, logs, image and part number.
            ViewParams["Id"] = null;
            ViewParams["ItemInputModel"] = new InitNewItemModel
            {
                Name = SearchTerm,
                Description = ExceptionLog,
                SecondaryDescription = SecondaryLog,
                ImageId = ImageId,
                ManufacturerPartNumber = ManufacturerPartNumber
            };
            // The result is read as soon as the call returns, and a null result leaves Items and
            // the selection untouched.
            var item = _navigationExplorer.ShowQuickItemEdit().GetOutputResult<ItemDto>();
            if (item != null)
            {
                // A null id on the returned item becomes 0 through GetValueOrDefault.
                var newSellingItem = await _itemService.LoadSingleSellingItemById(new LoadSellingItemsByIdsModel
                {
                    Ids = new List<long>() { item.Id.GetValueOrDefault() }
                }); 
                // The new item goes to the top of the list, then goes through the SelectedItem
                // setter so the model, HasChanges and the parent are all updated.
                Items.Insert(0, newSellingItem);
                SelectedItem = newSellingItem;
            }
            
            ParentViewModel.Wait(false);
            // True is returned whether or not an item was created.
            return true;
        }
        /// <summary>
        /// Selection is set from outside the item, the binding is notified and the list's commands
        /// are re-checked.
        /// </summary>
        public void SetSelection(bool value)
        {
            // No equality check, so the notifications are raised even when the value is unchanged.
            _selected = value;
            RaisePropertyChanged(() => Selected);
            ParentViewModel?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// The interface member goes through the same path, so selection set by list code also
        /// notifies the parent.
        /// </summary>
        bool ISelectableItemViewModel.Selected { get => Selected; set => SetSelection(value); }

        /// <summary>
        /// Unlike the SelectedItem setter, this writes the field directly: the model, HasChanges
        /// and the parent are left as they are, and only the bindings are raised.
        /// </summary>
        public void SetItem(SellingItemModel item)
        {
            _selectedItem = item;
            RaisePropertyChanged(() => SelectedItem);
            RaisePropertyChanged(() => ItemId);
        }

        private void OpenSerialNumbers()
        {
            // Convert.ToInt32 rounds halves to even (2.5 gives 2, 3.5 gives 4) and throws
            // OverflowException outside the int range.
            ViewParams["Qty"] = Convert.ToInt32(ScannedQty);
            // The serial numbers screen gets the quantity, a view flag and the record's serial
            // numbers through ViewParams, set before it is shown.
            ViewParams["IsView"] = true;
            ViewParams["InputModel"] = Model.SerialNumbers;
            _navigationExplorer.ShowBulkCreateSerialNumbers();
        }

        /// <summary>
        /// The interface id reads and writes the base view model's Id.
        /// </summary>
        long? IIdModel.Id
        {
            get => base.Id;
            set => base.Id = value;
        }
    }
}
