/*
 * Holds the editable fields of one uploaded item row, with validation rules on the name and tax
 * code and a paged tax-code search that fills the choice list. The owning panel is assigned
 * through ParentViewModel. Selection can change through Selected, which uses SetProperty, or
 * through SetSelectionInternal, which only raises the changed notification. CanSave reports
 * whether the validation manager currently holds no errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Attributes;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Item;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.Taxes;
using OMS.Remote.Services.Dictionaries.Taxes;
using OMS.Resources;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Extensions;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Item.ExcelUpload
{
    public class ItemsUploadItemViewModel : EditViewModel<ItemQbInfoModel>, ISelectableItemViewModel
    {
        private readonly TaxCodeService _taxCodeService;
        private long? _itemId;
        private bool _selected;
        private string _itemName;
        private string _description;
        private string _keywords;
        private string _manufacturingSkuNumber;
        private decimal? _itemCost;
        private IList<TaxCodeDto> _taxCodes;
        private TaxCodeDto _taxCode;
        private NameDto _parentItem;
        private bool _saved;
        private bool? _trackable;
        private bool? _lotNumbered;

        public ItemsUploadItemViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, TaxCodeService taxCodeService)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _taxCodeService = taxCodeService;
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchTaxCodesByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchTaxCodesByNameCommand, SearchTaxCodesByName);

        #region Properties
        /// <summary>
        /// Not assigned in this class, so it stays null until a caller sets it.
        /// </summary>
        public ItemsUploadPanelViewModel ParentViewModel { get; set; }

        public long? ItemId { get => _itemId; set => SetProperty(() => ItemId, ref _itemId, value); }

        public bool Saved { get => _saved; set => SetProperty(() => Saved, ref _saved, value); }

        public bool Selected { get => _selected; set => SetProperty(() => Selected, ref _selected, value); }

        /// <summary>
        /// Rules run in their Order: first required, then ValidateItem, which passes only while
        /// ItemId is null and reports the required-message code, then the special-symbol check.
        /// </summary>
        [RequiredRule(Order = 1)]
        [ActionRule(Order = 2, Action = nameof(ValidateItem), ErrorMessageCode = nameof(OMS.Resources.Dictionary.v_RequiredMessage), ValidateNullValue = true)]
        [QbSpecialSymbolsRule(Order = 3)]
        public string ItemName { get => _itemName; set => SetProperty(() => ItemName, ref _itemName, value); }
        public string Description { get => _description; set => SetProperty(() => Description, ref _description, value); }
        public string Keywords { get => _keywords; set => SetProperty(() => Keywords, ref _keywords, value); }
        public string ManufacturingSkuNumber { get => _manufacturingSkuNumber; set => SetProperty(() => ManufacturingSkuNumber, ref _manufacturingSkuNumber, value); }
        public decimal? ItemCost { get => _itemCost; set => SetProperty(() => ItemCost, ref _itemCost, value); }
        /// <summary>
        /// Assigned directly rather than through SetProperty, so every assignment raises a change
        /// notification; paging later appends to this same list in place without raising one.
        /// </summary>
        public IList<TaxCodeDto> TaxCodes { get => _taxCodes; set { _taxCodes = value; RaisePropertyChanged(() => TaxCodes); } }

        [RequiredRule]
        public TaxCodeDto TaxCode { get => _taxCode; set => SetProperty(() => TaxCode, ref _taxCode, value); }
        public NameDto ParentItem { get => _parentItem; set => SetProperty(() => ParentItem, ref _parentItem, value); }
        public bool? Trackable { get => _trackable; set => SetProperty(() => Trackable, ref _trackable, value); }
        public bool? LotNumbered => _lotNumbered;
        public IList<CustomFieldValueModel> CustomFields { get; set; }
        public IList<CustomDictionaryItemDto> CustomDictionaries { get; set; }

        #endregion

        /// <summary>
        /// Writes the backing field directly and raises only the changed notification
        /// (fireOnChanging: false), skipping whatever SetProperty does around a change.
        /// </summary>
        public void SetSelectionInternal(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected, fireOnChanging: false);
        }

        public bool CanSave()
        {
            return ValidationManager.HasErrors == false;
        }

        protected override Task<bool> InitializeInternal()
        {
            ValidateItem();
            return base.InitializeInternal();
        }

        #region Private Methods

        private async Task<bool> SearchTaxCodesByName(SearchFilterModel filter)
        {
            // Skip 0 means a fresh search: the result replaces the list. A later page appends, so
            // a first page of 20 and a second page with Skip 20 leave 40 entries.
            var list = await _taxCodeService.Search(filter, true);
            if (filter.Skip == 0)
            {
                TaxCodes = list.ToList();
            }
            else
            {
                TaxCodes.AddRange(list);
            }
            return true;
        }

        private bool ValidateItem()
        {
            // True only for rows without an ItemId; a row with ItemId 42 gives false.
            return ItemId.HasValue == false;
        }
        #endregion
    }
}
