/*
 * Supplies the lookup searches, collection upkeep and validation helpers for the item editor view
 * model. Every paged search takes a SearchFilterModel, queries a service, then either replaces the
 * bound collection when Skip is zero or appends to it on later pages, and returns whether that
 * page had any rows. Barcode, department and default-image helpers keep the editor's collections
 * in step with child view models and attached files. The dimension commands work through
 * ParentViewModel for saving and the busy indicator, and the parent-item validators check type,
 * nesting depth and cycles against the selected parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using DevExpress.Mvvm;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Base;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Dictionaries.Dimension;
using OMS.Models.Shared.Dictionaries.ItemMasterSettings;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.ChartOfAccount;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Item.Barcode;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Storage;
using OMS.Models.Shared.Taxes;
using OMS.Remote.Services.ChartOfAccount;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Dictionaries.Taxes;
using OMS.Remote.Services.Item;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.Storage;
using OMS.Shared.Common.Models;
using OMS.Validation;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Item.CartonCBMRules;
using OMS.ViewModels.Item.Interfaces;

using Dictionary = OMS.Resources.Dictionary;
using System.Collections;
using OMS.ViewModels.Core.CustomDictionary;
using OMS.Shared.Common.Extensions;
using OMS.Models.Shared.Filter.Dictionary.ItemMasterSettings;
using OMS.Utils;

namespace OMS.ViewModels.Item
{
    public partial class ItemEditViewModel : CartonCBMRuleParentViewModel<ItemDto>, IItemPricesParentViewModel, IBarcodesOwner, ISyncEntityViewModel, IIdModel
    {
        private async Task<bool> SearchTaxCodesByName(SearchFilterModel filter)
        {
            // The service returns the full match list and paging is applied locally, so Skip 20
            // with Take 20 keeps matches 21 to 40 of that list.
            var codes = (await _taxCodeService.Search(filter.Search)).Skip((int)filter.Skip).Take((int)filter.Take).ToList();
            // Skip 0 marks a fresh search, so a new collection replaces the old contents; any
            // later page is appended to the existing one.
            if (filter.Skip == 0)
            {
                TaxCodes = new ObservableRangeCollection<TaxCodeDto>(codes);
            }
            else
            {
                TaxCodes.AddRange(codes);
            }
            return codes.Any();
        }

        private async Task<bool> SearchIncomeAccountByName(SearchFilterModel filter)
        {
            // The income, asset and sold account searches send the same name filter to the same
            // service with server-side paging and differ only in the collection they fill.
            var accounts = await _accountService.SearchByNameWithTypes(new ChartOfAccountFilter
            {
                Name = filter.Search,
                Take = filter.Take,
                Skip = filter.Skip
            });
            if (filter.Skip == 0)
            {
                IncomeAccounts = new ObservableRangeCollection<ChartOfAccountShortInfoDto>(accounts);
            }
            else
            {
                IncomeAccounts.AddRange(accounts);
            }

            return accounts.Any();
        }

        private async Task<bool> SearchAssetAccountByName(SearchFilterModel filter)
        {
            var accounts = await _accountService.SearchByNameWithTypes(new ChartOfAccountFilter
            {
                Name = filter.Search,
                Take = filter.Take,
                Skip = filter.Skip
            });
            if (filter.Skip == 0)
            {
                AssetAccounts = new ObservableRangeCollection<ChartOfAccountShortInfoDto>(accounts);
            }
            else
            {
                AssetAccounts.AddRange(accounts);
            }

            return accounts.Any();
        }

        private async Task<bool> SearchSoldAccountByName(SearchFilterModel filter)
        {
            var accounts = await _accountService.SearchByNameWithTypes(new ChartOfAccountFilter
            {
                Name = filter.Search,
                Take = filter.Take,
                Skip = filter.Skip
            });
            if (filter.Skip == 0)
            {
                SoldAccounts = new ObservableRangeCollection<ChartOfAccountShortInfoDto>(accounts);
            }
            else
            {
                SoldAccounts.AddRange(accounts);
            }

            return accounts.Any();
        }

        public void AddedNewDepartmentModel(NameDto value)
        {
            // Linear scan for an entry with the same Id; -1 means none was found.
            int departmentIndex = -1;
            for (int i = 0; i < Departments.Count; i++)
            {
                if (Departments[i].Id == value.Id)
                {
                    departmentIndex = i;
                    break;
                }
            }

            // A new NameDto built from the value's Name and Id is stored, not the instance passed
            // in.
            var departmentNew = new NameDto { Name = value.Name, Id = value.Id };

            // A known department is replaced in place and keeps its position, while a new one is
            // inserted at the top; either way it becomes the selection.
            if (departmentIndex != -1)
                Departments[departmentIndex] = departmentNew;
            else
                Departments.Insert(0, departmentNew);
            SelectedDepartment = departmentNew;
        }

        public void DeletedAttachedFile(long? model)
        {
            // Without a default image there is nothing to compare, and this check keeps the Id
            // read below from a null reference.
            if(DefaultImage == null)
            {
                return;
            }
            if (DefaultImage.Id == model)
            {
                DefaultImage = null;
            }
        }

        public void AddAttachedDefaultFile(FileModel model)
        {
            // Only an icon-type file attached to this item qualifies, and only when no default
            // image is set yet and it is an image file, so an existing default is never replaced
            // here.
            if (model != null && model.SourceId == Model.Id && model.SourceType == StorageSourceType.Icon)
            {
                if (DefaultImage == null && model.IsImageFile())
                {
                    DefaultImage = model;
                }
            }
        }


        public void RemoveBarcode(ItemBarcodeEditViewModel item)
        {
            // Barcodes that already have an Id are queued in BarcodesForRemove; unsaved ones are
            // simply dropped from the list. The parent then re-runs validation.
            if (item.Model.Id.HasValue)
            {
                BarcodesForRemove.Add(item.Model);
            }
            Barcodes.Remove(item);

            ParentViewModel?.CheckValidationStatus();
        }

        private void AddBarcode()
        {
            // Command entry point that starts an empty barcode row without awaiting it; the
            // created view model is discarded.
            AddBarcode(null).Forget();
        }

        private async Task<ItemBarcodeEditViewModel> AddBarcode(string barcode)
        {
            // The child is resolved from the container, given this view model as parent, and
            // initialized before its Model is assigned, with ItemId taken from Id and
            // CreateInOtherSystems set to true.
            var vm = DependencyLocatorBase.DependencyContainer.Resolve<ItemBarcodeEditViewModel>();
            vm.ParentViewModel = this;
            await vm.Initialize();
            vm.Model = new ItemBarcodeDto
            {
                ItemId = Id,
                CreateInOtherSystems = true
            };

            // A null, empty or whitespace barcode leaves the new row's Barcode unset.
            if (!string.IsNullOrWhiteSpace(barcode))
            {
                vm.Model.Barcode = barcode;
            }

            Barcodes.Add(vm);

            return vm;
        }

        public IList<ItemBarcodeDto> GetBarcodesToSave()
        {
            // Rows whose Barcode text is empty are left out; each kept model has its ItemId
            // overwritten with the current Model.Id, replacing the Id it got when the row was
            // created.
            return Barcodes.Where(x => !string.IsNullOrEmpty(x.Barcode)).Select(x =>
            {
                x.Model.ItemId = Model.Id;
                return x.Model;
            }).ToList();
        }

        public async Task<bool> SearchParentItemsByName(SearchFilterModel filter)
        {
            // The name filter, the current item's Id (null for an unsaved item) and the selected
            // item type are all passed to the service.
            var parents = await _itemService.SearchParentItemsByName(filter.GetNameFilter(), Model?.Id, SelectedItemType);
            if (filter.Skip == 0)
            {
                ParentItems = new ObservableRangeCollection<ParentItemDto>(parents);
            }
            else
            {
                ParentItems.AddRange(parents);
            }

            return parents.Any();
        }

        private bool CanGenerateDimensionChild()
        {
            // Generation saves the item first, so it needs a dimension set and a parent that
            // reports it can save.
            return IsDimensionSet && ParentViewModel.CanSave();
        }

        private async Task GenerateDimensionChildAsync()
        {
            // Only rows with a selected dimension that has an Id are collected.
            var dimensionSet = DimensionsEdit.Items.Where(x => x.SelectedDimension?.Id != null).Select(x => x.SelectedDimension).ToList();

            // Fewer than two dimensions only shows a warning, before anything is saved or the busy
            // state is set.
            if (dimensionSet.Count < 2)
            {
                _messageDialog.Show(OMS.Resources.Dictionary.m_dimensionsChoseMoreDimensions, MessageType.Warning);
                return;
            }

            // The finally block clears the busy state even when saving fails, returns false or
            // throws.
            ParentViewModel.Wait(true);
            try
            {
                var saved = await ParentViewModel.Save();
                if (!saved)
                {
                    return;
                }
                // The busy state is set again after the save, before navigation.
                ParentViewModel.Wait(true);
                // The item Id and the dimension list go to the generation view through ViewParams,
                // and OutputParameter is read right after the call returns; the message appears
                // only when it is present and true.
                ViewParams["Id"] = Model.Id;
                ViewParams["InputParameter"] = dimensionSet;
                _navigationExplorer.ShowGenerateChildItemDimensions();
                if (ViewParams.HasValue<bool>("OutputParameter") && ViewParams.Get<bool>("OutputParameter"))
                {
                    _messageDialog.Show(OMS.Resources.Dictionary.m_dimensionItemsCreated, MessageType.Info);
                }
            }
            finally
            {
                ParentViewModel.Wait(false);
            }          
        }

        private bool CanCopyDimensionToDictionary()
        {
            // Enabled only for a saved item that has at least one dimension and is flagged
            // IsDimensionItem.
            if (Model?.Id != null)
            {
                if (Dimensions?.Count > 0)
                {
                    return IsDimensionItem;
                }
            }
            return false;
        }

        private async Task CopyDimensionToDictionaryAsync()
        {
            if (Model.Id == null)
                return;
            ParentViewModel?.Wait(true);
            try
            {
                // When the server returns a result, sizes, colors and custom dictionaries are
                // replaced and the custom dictionary editors rebuilt; the result message is shown
                // even when nothing came back.
                var copiedDictionaries = await _itemService.CopyItemDimensionsToDictionary(Model.Id.Value);
                if (copiedDictionaries != null)
                {
                    SelectedSizes = copiedDictionaries.Sizes;
                    SelectedColors = copiedDictionaries.Colors;
                    Model.CustomDictionaries = copiedDictionaries.CustomDictionaries;
                    InitCustomDictionaries(Model.CustomDictionaries);
                }
                _messageDialog.Show(OMS.Resources.Dictionary.m_CopyDimensionToDictionaryResultMessage, MessageType.Info);
            }
            finally
            {
                ParentViewModel?.Wait(false);
            }
        }

        private async Task<bool> SearchItemsByNameAsync(SearchFilterModel filter)
        {
            List<SellingItemModel> items = new();
            List<ItemType> itemTypeFilter = new();
            // SyncAs picks the allowed types: Config or Piece allow Compose and Service, Generic
            // adds Generic, and any other value leaves the type list empty.
            switch (SyncAs)
            {
                case ItemSyncRuleType.Config:
                case ItemSyncRuleType.Piece:
                    itemTypeFilter = new List<ItemType> { ItemType.Compose, ItemType.Service };
                    break;
                case ItemSyncRuleType.Generic:
                    itemTypeFilter = new List<ItemType> { ItemType.Compose, ItemType.Service, ItemType.Generic };
                    break;
            }
            // Results are also restricted with ReplaceOnSyncItemsOnly set to true.
            items = (await _itemService.Search(new SellingItemFilter(filter.Search, filter.Skip, filter.Take)
            {
                Types = itemTypeFilter,
                ReplaceOnSyncItemsOnly = true
            })).ToList();
            if (filter.Skip == 0)
            {
                ReplaceOnSyncItems = new ObservableRangeCollection<SellingItemModel>(items);
            }
            else
            {
                ReplaceOnSyncItems.AddRange(items);
            }
            return items.Any();
        }

        private async Task<bool> SearchItemMasterSettings(SearchFilterModel filter)
        {
            var settings = await _itemMasterSettingsService.Search(new ItemMasterSettingFilter
            {
                Query = filter.Search,
                Skip = filter.Skip,
                Take = filter.Take,
            });

            if (filter.Skip == 0)
            {
                ItemMasterSettings = new ObservableRangeCollection<ItemMasterSettingDto>(settings);
            }
            else
            {
                ItemMasterSettings.AddRange(settings);
            }

            return settings.Any();
        }

        /// <summary>
        /// Генерация описания по шаблону
        /// </summary>
        /// <returns>True если получилось сгенерировать описание, иначе false</returns>
        private async Task<bool> GenerateItemMasterSettingsDescription()
        {
            // Without a selected template that has an Id, nothing is generated and the method
            // returns false.
            if (SelectedItemMasterSetting?.Id == null)
            {
                return false;
            }

            // Custom field values are keyed by field Id, skipping fields without one; duplicate
            // Ids would make ToDictionary throw.
            var fields = CustomFields
                .Where(x => x.Model.Id.HasValue)
                .ToDictionary(x => x.Model.Id.Value, x => x.Value);

            // Each dictionary Id maps to the Id of its selected value, or null when nothing is
            // selected.
            var dictionaries = CustomDictionaries
                .Where(x => x.Model.Dictionary.Id.HasValue)
                .ToDictionary(x => x.Model.Dictionary.Id.Value, x => x.Value?.Id);

            var newDescription = await _itemMasterSettingsService
                .BuildDescription(SelectedItemMasterSetting.Id, fields, dictionaries);

            // The built text goes to the primary or secondary description by
            // DefaultDescriptionType, and true is returned whatever text came back.
            if (DefaultDescriptionType == DefaultItemDescriptionType.Primary)
            {
                Description = newDescription;
            }
            else
            {
                SecondaryDescription = newDescription;
            }

            return true;
        }

        private bool ValidateParentType()
        {
            // With no parent selected, all three parent validators pass.
            if (SelectedParentItem == null)
            {
                return true;
            }

            return SelectedItemType == SelectedParentItem.Type;
        }

        private bool ValidateMaxLevel()
        {
            if (SelectedParentItem == null)
            {
                return true;
            }

            // Depth rule: parent level plus this item's deepest child level plus one must not
            // exceed 4; parent Level 2 with MaxChildLevel 1 gives 4 and passes, while
            // MaxChildLevel 2 gives 5 and fails.
            return SelectedParentItem.Level + Model.MaxChildLevel + 1 <= 4;
        }

        private bool ValidateCircleDependencies()
        {
            if (SelectedParentItem?.TreeIds == null)
            {
                return true;
            }

            // Fails when this item's Id appears among the parent's TreeIds; a parent with null
            // TreeIds passes.
            return SelectedParentItem.TreeIds.All(x => x != Model.Id);
        }
        
        public void SelectPriceLevel(ItemPriceLevelViewModel priceLevel)
        {
            
        }
    }
}
