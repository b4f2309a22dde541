/*
 * Shared base for report list screens filtered by date range, sizes and colors. InitializeInternal
 * initializes the embedded date-range view model, applies InitDateRange, loads the size and color
 * dictionaries, and preselects entries matching InitSizeIds and InitColorIds. Only after that does
 * it run the base list initialization. ApplySearchParams copies the selections, include-all flags
 * and date bounds into Filter, and ClearFilter resets them. OpenExcludedItems navigates to the
 * item list showing only excluded items.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using OMS.Shared.Common.Models;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Extensions;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Interfaces;
using OMS.Domain.Models.Filter;
using OMS.Navigation;
using OMS.ViewModels.SaleOrder;

namespace OMS.ViewModels.Reports;

public abstract class BaseReportViewModel<TModel, TFilter, TListItemModel> : ListViewModel<TModel, TFilter, TListItemModel>
    where TModel : IIdModel
    where TFilter : BaseReportFilter
    where TListItemModel : IBaseListItemModel
{
    private readonly DynamicDictionaryService _dynamicDictionaryService;
    private readonly NavigationExplorer _navigationExplorer;
    /// <summary>
    /// Optional presets read during InitializeInternal; a null range or a null or empty id list
    /// leaves the default in place.
    /// </summary>
    protected DateRange InitDateRange;
    protected IList<long> InitSizeIds;
    protected IList<long> InitColorIds;

    #region Commands
    
    public DelegateCommand OpenExcludedItemsCommand => GetCommand(() => OpenExcludedItemsCommand, OpenExcludedItems);
    #endregion Commands

    #region Properties
        private ObservableRangeCollection<DynamicDictionaryItemDto> _sizes;
        public ObservableRangeCollection<DynamicDictionaryItemDto> Sizes { get => _sizes; set => SetProperty(() => Sizes, ref _sizes, value); }

        private List<DynamicDictionaryItemDto> _selectedSizes;
        public List<DynamicDictionaryItemDto> SelectedSizes { get => _selectedSizes; set => SetProperty(() => SelectedSizes, ref _selectedSizes, value); }

        private bool _includeAllSizes;
        public bool IncludeAllSizes { get => _includeAllSizes; set => SetProperty(() => IncludeAllSizes, ref _includeAllSizes, value); }

        private string _sizeDictionaryName;
        /// <summary>
        /// Plain setters without change notification; LoadDynamicDictionaries sets these before it
        /// assigns Sizes and Colors, which do notify.
        /// </summary>
        public string SizeDictionaryName { get => _sizeDictionaryName; set => _sizeDictionaryName = value; }

        private bool _showSizeDictionary;
        public bool ShowSizeDictionary { get => _showSizeDictionary; set => _showSizeDictionary = value; }

        private ObservableRangeCollection<DynamicDictionaryItemDto> _colors;
        public ObservableRangeCollection<DynamicDictionaryItemDto> Colors { get => _colors; set => SetProperty(() => Colors, ref _colors, value); }

        private List<DynamicDictionaryItemDto> _selectedColors;
        public List<DynamicDictionaryItemDto> SelectedColors { get => _selectedColors; set => SetProperty(() => SelectedColors, ref _selectedColors, value); }

        private bool _includeAllColors;
        public bool IncludeAllColors { get => _includeAllColors; set => SetProperty(() => IncludeAllColors, ref _includeAllColors, value); }

        private string _colorDictionaryName;
        public string ColorDictionaryName { get => _colorDictionaryName; set => _colorDictionaryName = value; }

        private bool _showColorDictionary;
        public bool ShowColorDictionary { get => _showColorDictionary; set => _showColorDictionary = value; }
    public ListFilterDateRangeRequiredViewModel ListFilterDateRange { get; set; }
    #endregion Properties

    #region Constructor

        protected BaseReportViewModel(ViewParams viewParams, ISearchService<TModel, TFilter> service,
            NavigationManager navigationManager, Messenger messenger, DynamicDictionaryService dynamicDictionaryService,
            ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel, NavigationExplorer navigationExplorer) : base(viewParams, service, navigationManager, messenger)
        {
            _dynamicDictionaryService = dynamicDictionaryService;
            ListFilterDateRange = listFilterDateRangeRequiredViewModel;
            _navigationExplorer = navigationExplorer;
            // Gives the date-range child a reference back to this report view model.
            ListFilterDateRange.ParentViewModel = this;
        }
    #endregion Constructor

    #region Initialization
    protected override async Task<bool> InitializeInternal()
        {
            // The preset range is assigned only after the child has finished initializing.
            await ListFilterDateRange.Initialize();
            if (InitDateRange != null)
                ListFilterDateRange.DateRange = InitDateRange;
                    
            await LoadDynamicDictionaries();
            // Preselection needs the dictionaries loaded first, because it matches ids against the
            // Colors and Sizes entries; ?.Count > 0 skips both null and empty lists.
            if (InitColorIds?.Count > 0)
            {
                // Matches Colors entries to InitColorIds by Id, so an id of -1 selects the
                // inserted "No Color" entry.
                SelectedColors = Colors.WhereInBy(InitColorIds, (color, id) => color.Id == id).ToList();
            }
            if (InitSizeIds?.Count > 0)
            {
                SelectedSizes = Sizes.WhereInBy(InitSizeIds, (size, id) => size.Id == id).ToList();
            }
            // Base initialization runs last, after the date, size and color presets are in place.
            await base.InitializeInternal();
            return true;
        }

        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();
            Filter.SizeIds = SelectedSizes.NotEmptyList(x => x.Id);
            Filter.IncludeAllSizes = IncludeAllSizes;
            Filter.ColorIds = SelectedColors.NotEmptyList(x => x.Id);
            Filter.IncludeAllColors = IncludeAllColors;
            // The null-conditional chain leaves DateFrom and DateTo null when the child has no
            // range or has been released by DestroyInternal.
            Filter.DateFrom = ListFilterDateRange?.DateRange?.StartDate;
            Filter.DateTo = ListFilterDateRange?.DateRange?.EndDate;
        }

    protected override Task ClearFilter()
    {
        // Fresh empty lists rather than null are assigned, so ApplySearchParams still has lists to
        // project ids from.
        SelectedSizes = new List<DynamicDictionaryItemDto>();
        SelectedColors = new List<DynamicDictionaryItemDto>();
        IncludeAllSizes = false;
        IncludeAllColors = false;
        ListFilterDateRange?.Clear();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Fetches both dictionary types in one call and handles each separately. A missing dictionary
    /// hides its selector and leaves an empty collection, so later preselection matches nothing.
    /// </summary>
    private async Task LoadDynamicDictionaries()
        {
            var dictionaries = await _dynamicDictionaryService.GetByTypesWithItems(DynamicDictionaryType.Size,
                DynamicDictionaryType.Color);
            var sizeDictionary = dictionaries.FirstOrDefault(x => x.DictionaryType == DynamicDictionaryType.Size);
            if (sizeDictionary != null)
            {
                ShowSizeDictionary = true;
                SizeDictionaryName = sizeDictionary.Name;
                // Prepends a "No Size" entry with Id -1 at index 0 of the returned Items list
                // itself, before the collection copies it.
                sizeDictionary.Items.Insert(0, new DynamicDictionaryItemDto { Id = -1, Value = "No Size" });
                Sizes = new ObservableRangeCollection<DynamicDictionaryItemDto>(sizeDictionary.Items);
            }
            else
            {
                ShowSizeDictionary = false;
                // An empty collection keeps Sizes from being null after loading when no size
                // dictionary exists.
                Sizes = new ObservableRangeCollection<DynamicDictionaryItemDto>();
            }

            var colorDictionary = dictionaries.FirstOrDefault(x => x.DictionaryType == DynamicDictionaryType.Color);
            if (colorDictionary != null)
            {
                ShowColorDictionary = true;
                ColorDictionaryName = colorDictionary.Name;
                // Same as for sizes: a "No Color" entry with Id -1 heads the list.
                colorDictionary.Items.Insert(0, new DynamicDictionaryItemDto { Id = -1, Value = "No Color" });
                Colors = new ObservableRangeCollection<DynamicDictionaryItemDto>(colorDictionary.Items);
            }
            else
            {
                ShowColorDictionary = false;
                Colors = new ObservableRangeCollection<DynamicDictionaryItemDto>();
            }
        }
        #endregion Initialization
        #region Destroy

        protected override void DestroyInternal()
        {
            base.DestroyInternal();
            ListFilterDateRange?.Destroy();
            // Drops the reference after destroying the child; ApplySearchParams and ClearFilter
            // tolerate the null through their ?. access.
            ListFilterDateRange = null;
        }
        #endregion Destroy

        #region Methods

        private void OpenExcludedItems()
        {
            // Stores the filter in the shared ViewParams under "InputFilterParams" before
            // navigating: all item types, with only excluded items shown.
            ViewParams["InputFilterParams"] = new ItemFilterModel
            {
                Type = ItemType.All,
                ShowOnlyExcluded = true,
            };
            
            _navigationExplorer.ShowItemsList();
        }
    #endregion Methods
}
