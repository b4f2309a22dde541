/*
 * Edits one requested item line: the user picks a selling item and a unit of measure from paged
 * name searches, and enters a description and quantity. Picking an item copies its description and
 * default unit, re-evaluates NotNeedUnitOfMeasure, and sets quantity to 1 if none was entered.
 * Changes to item, unit and quantity call ParentViewModel.RaiseCanExecuteChanged, so
 * ParentViewModel must be set before they are edited. Map loads a saved RequestedItemModel into
 * the fields without those side effects.
 */
#region Usings

using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using System.Threading.Tasks;

using MireDex.Client.Commands;
using MireDex.Client.Utils;

using OMS.Core.Managers;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Quoting.Models;
using OMS.Remote.Services.Item;
using OMS.Shared.Common.Helpers;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Linq;
using OMS.Models.Shared.Item;
using OMS.UnitOfMeasure.Models;
using OMS.Utils.Helpers;

#endregion

namespace OMS.Quoting.ViewModels.RequestedItems
{
    public class RequestedItemEditViewModel : EditViewModel
    {
        private readonly ItemService           _itemService;
        private readonly UnitOfMeasureManager  _unitOfMeasureManager;
        
        private ObservableRangeCollection<SellingItemModel> _items;
        private ObservableRangeCollection<UnitOfMeasureDto> _unitOfMeasures;

        private SellingItemModel               _selectedItem;
        private UnitOfMeasureDto               _selectedUnitOfMeasure;
        
        private string                         _description;
        
        private decimal?                       _qty;
        
        
        public RequestedItemEditViewModel(IValidationManager validationManager,
                                          ViewParams viewParams,
                                          NavigationManager navigationManager,
                                          Messenger messenger,
                                          ItemService itemService,
                                          UnitOfMeasureManager unitOfMeasureManager)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _itemService          = itemService;
            _unitOfMeasureManager = unitOfMeasureManager;
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchItemByNameCommand             => GetAsyncCommand(() => SearchItemByNameCommand, SearchItemByName);
        public AsyncDelegateCommand<SearchFilterModel> SearchUnitOfMeasureByNameCommand             => GetAsyncCommand(() => SearchUnitOfMeasureByNameCommand, SearchUnitOfMeasureByName);
        public BaseViewModel                           ParentViewModel { get; set; }

        public SellingItemModel SelectedItem
        {
            get => _selectedItem; 
            set
            {
                // Runs only on an actual change. Description and unit are overwritten from the new
                // item, so choosing an item replaces a typed description, and clearing the item
                // clears it.
                if (SetProperty(() => SelectedItem,
                                ref _selectedItem,
                                value))
                {
                    Description = value?.Description;
                    SelectedUnitOfMeasure = _selectedItem?.UnitOfMeasure;
                    // NotNeedUnitOfMeasure is computed from SelectedItem, so its change has to be
                    // raised by hand.
                    RaisePropertyChanged(() => NotNeedUnitOfMeasure);
                    
                    if (value != null)
                    {
                        // Only fills an empty quantity. A quantity already entered is kept, and
                        // clearing the item leaves it as it is.
                        Qty ??= 1;
                    }

                    ParentViewModel.RaiseCanExecuteChanged();
                }
            }
        }
        
        /// <summary>
        /// True when no item is chosen or the item has no unit-of-measure set. It switches off the
        /// required rule on SelectedUnitOfMeasure, so a unit is required only for items that have a
        /// set.
        /// </summary>
        public bool NotNeedUnitOfMeasure => SelectedItem?.AdditionalInfo?.UnitOfMeasureSetId == null;

        [RequiredRule(IsDisableValidationProperty = nameof(NotNeedUnitOfMeasure))]
        public UnitOfMeasureDto SelectedUnitOfMeasure
        {
            get => _selectedUnitOfMeasure;
            set
            {
                if (SetProperty(() => SelectedUnitOfMeasure,
                                ref _selectedUnitOfMeasure,
                                value))
                {
                    ParentViewModel.RaiseCanExecuteChanged();
                }
            }
        }

        public string Description
        {
            get => _description;
            set => SetProperty(() => Description, ref _description, value);
        }

        /// <summary>
        /// Quantity must be present and must not be negative.
        /// </summary>
        [RequiredRule(Order = 0)]
        [NotNegativeRule(Order = 1)]
        public decimal? Qty
        {
            get => _qty;
            set
            {
                if (SetProperty(() => Qty,
                                ref _qty,
                                value))
                {
                    ParentViewModel.RaiseCanExecuteChanged();
                }
            }
        }

        public ObservableRangeCollection<SellingItemModel> Items
        {
            get => _items;
            set => SetProperty(() => Items, ref _items, value);
        }
        
        public ObservableRangeCollection<UnitOfMeasureDto> UnitOfMeasures
        {
            get => _unitOfMeasures;
            set => SetProperty(() => UnitOfMeasures, ref _unitOfMeasures, value);
        }


        #region Public Methods

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();
            // Starts with an empty unit list, so a unit search page with a nonzero Skip has a
            // collection to append to.
            UnitOfMeasures = new ObservableRangeCollection<UnitOfMeasureDto>();
            
            return true;
        }

        #endregion


        /// <summary>
        /// Writes _qty, _selectedUnitOfMeasure and _selectedItem directly rather than through their
        /// setters. Loading therefore does not overwrite Description from the item, reset the unit,
        /// default the quantity or call ParentViewModel. When UnitOfMeasureId is null, the unit
        /// keeps whatever value it already had.
        /// </summary>
        public void Map(RequestedItemModel model)
        {
            _qty        = model.Qty;
            Description = model.Description;

            if (model.UnitOfMeasureId != null)
            {
                _selectedUnitOfMeasure = new UnitOfMeasureDto
                                         {
                                             Id           = model.UnitOfMeasureId,
                                             Abbreviation = model.UnitOfMeasureAbbreviation,
                                             Name         = model.UnitOfMeasureName
                                         };
            }

            // Name and DisplayName both get ItemName. Only UnitOfMeasureSetId is carried into
            // AdditionalInfo, which is what NotNeedUnitOfMeasure reads.
            _selectedItem = new SellingItemModel
                            {
                                Id                = model.ItemId,
                                Name              = model.ItemName,
                                DisplayName       = model.ItemName,
                                AdditionalInfo    = new SellingItemAdditionalInfoModel
                                                    {
                                                        UnitOfMeasureSetId = model.UnitOfMeasureSetId
                                                    }
                            };
        }

        /// <summary>
        /// Searches selling items by name, assembly items included. A Skip of 0 replaces Items and
        /// a later page is appended to it. Returns true only when this page returned items.
        /// </summary>
        private async Task<bool> SearchItemByName(SearchFilterModel filter)
        {
            var items = await _itemService.Search(
                new SellingItemFilter(name: filter.Search,
                                      skip: filter.Skip,
                                      take: filter.Take)
                {
                    IncludeAssemblyItems = true
                });

            if (filter.Skip == 0)
            {
                Items = new ObservableRangeCollection<SellingItemModel>(items);
            }
            else
            {
                Items.AddRange(items);
            }
              
            return items.Any();
        }
        
        /// <summary>
        /// Follows the same paging pattern as the item search, filtering units by name.
        /// </summary>
        private async Task<bool> SearchUnitOfMeasureByName(SearchFilterModel filter)
        {
            var units = await _unitOfMeasureManager.SearchBySetId(
                new UnitOfMeasureFilter
                {
                    Name = filter.Search,
                    Skip = filter.Skip,
                    Take = filter.Take,
                    
                });

            if (filter.Skip == 0)
            {
                UnitOfMeasures = new ObservableRangeCollection<UnitOfMeasureDto>(units);
            }
            else
            {
                UnitOfMeasures.AddRange(units);
            }
              
            return units.Any();
        }

    }
}
