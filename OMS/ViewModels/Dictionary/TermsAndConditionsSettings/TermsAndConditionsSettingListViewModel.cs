/*
 * Lists terms-and-conditions settings filtered by entity type and company, and keeps a separately
 * paged company lookup for the filter selector. Before each search ApplySearchParams copies
 * EntityType and the selected company's Id into Filter, and the returned rows are shown unchanged.
 * A messenger handler registered during initialization reloads the list whenever the edit view
 * broadcasts a saved setting. Delete asks for confirmation, calls the service and drops the row
 * locally on success.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.TermsAndConditionsSetting;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.Dictionary.TermsAndConditionsSettings;

public class TermsAndConditionsSettingListViewModel :
    ListViewModel<TermsAndConditionsSettingListDto, TermsAndConditionsSettingFilter, TermsAndConditionsSettingListDto>
{
    private readonly TermsAndConditionsSettingService _termsAndConditionsSettingService;
    private readonly NavigationExplorer _navigationExplorer;
    private readonly MessageDialog _messageDialog;
    private readonly CompanySettingsProvider _companySettingsProvider;

    /// <summary>
    /// Filter inputs bound to the view; ApplySearchParams passes them through as they are, so a
    /// null value leaves the matching Filter field null.
    /// </summary>
    private BusinessObjectType? _entityType;
    /// <summary>
    /// Source for the company selector: a first-page search replaces it, and later pages are
    /// appended to it.
    /// </summary>
    private ObservableRangeCollection<NameDto> _companyInfos;
    private NameDto _selectedCompanyInfo;

    public TermsAndConditionsSettingListViewModel(ViewParams viewParams,
        TermsAndConditionsSettingService service, NavigationManager navigationManager, Messenger messenger,
        NavigationExplorer navigationExplorer, MessageDialog messageDialog,
        CompanySettingsProvider companySettingsProvider) :
        base(viewParams, service, navigationManager, messenger)
    {
        _termsAndConditionsSettingService = service;
        _navigationExplorer = navigationExplorer;
        _messageDialog = messageDialog;
        _companySettingsProvider = companySettingsProvider;
    }

    public AsyncDelegateCommand<SearchFilterModel> SearchCompanyInfosCommand =>
        GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchCompanyInfosCommand,
            SearchCompanyInfos);

    public ObservableRangeCollection<NameDto> CompanyInfos
    {
        get => _companyInfos;
        private set
        {
            _companyInfos = value;
            RaisePropertyChanged(() => CompanyInfos);
        }
    }

    /// <summary>
    /// ClearFilter resets the backing fields directly and raises change notifications itself.
    /// </summary>
    public NameDto SelectedCompanyInfo { get => _selectedCompanyInfo; set { _selectedCompanyInfo = value; RaisePropertyChanged(() => SelectedCompanyInfo); } }
    public BusinessObjectType? EntityType { get => _entityType; set { _entityType = value; RaisePropertyChanged(() => EntityType); } }

    protected override Task<bool> InitializeInternal()
    {
        // Registers this instance as recipient before the base initialization runs, so a save in
        // the edit view triggers AddedNewModel.
        Messenger.Register<TermsAndConditionsSettingDto>(EventMessageTypes.AddedTermsAndConditions,
            AddedNewModel, this);
        return base.InitializeInternal();
    }

    protected void AddedNewModel(TermsAndConditionsSettingDto value)
    {
        // The reload is started but not awaited, so the message handler returns before the data
        // arrives.
        RefreshData().Forget();
    }

    protected override IEnumerable<TermsAndConditionsSettingListDto>
        MapSearchResultToItems(IEnumerable<TermsAndConditionsSettingListDto> items)
    {
        return items;
    }

    protected override void ApplySearchParams()
    {
        base.ApplySearchParams();

        Filter.EntityType = EntityType;
        // A cleared company selection yields a null CompanyInfoSettingId.
        Filter.CompanyInfoSettingId = SelectedCompanyInfo?.Id;
    }

    protected override async Task ClearFilter()
    {
        _entityType = null;
        _selectedCompanyInfo = null;

        RaisePropertyChanged(() => EntityType);
        RaisePropertyChanged(() => SelectedCompanyInfo);

        // Awaited here, so the clear only completes after the reload has run with the emptied
        // filter.
        await RefreshData();
    }

    protected override void ShowEditDialog()
    {
        _navigationExplorer.TermsAndConditionsSettingsEdit();
    }

    protected override async Task Delete()
    {
        // Stops when nothing is selected or the selected row has no Id yet.
        if (SelectedModel?.Id == null)
            return;

        if (_messageDialog.Show(Resources.Dictionary.m_ShureWantToDelete, System.Windows.MessageBoxButton.YesNo) ==
            System.Windows.MessageBoxResult.No)
        {
            return;
        }

        // The row is removed locally only when the service reports success; base.Delete runs in
        // either case.
        if (await _termsAndConditionsSettingService.DeleteById(SelectedModel.Id.Value))
            Items.Remove(SelectedModel);

        await base.Delete();
    }

    private async Task<bool> SearchCompanyInfos(SearchFilterModel filter)
    {
        CompanyInfoFilter companyInfoFilter = new()
        {
            Name = filter.Search,
            Skip = filter.Skip,
            Take = filter.Take
        };

        IEnumerable<NameDto> items = await _companySettingsProvider.SearchCompanyInfos(companyInfoFilter);
        // Materializes the result once, reusing it when it is already an array, so the collection
        // build and Any below do not enumerate the source twice.
        NameDto[] nameDtos = items as NameDto[] ?? items.ToArray();

        // Skip 0 marks a new search: with Take 20, the first call replaces CompanyInfos with up to
        // 20 entries, and a call with Skip 20 appends the next page.
        if (filter.Skip == 0)
        {
            CompanyInfos = new ObservableRangeCollection<NameDto>(nameDtos);
        }
        else
        {
            CompanyInfos.AddRange(nameDtos);
        }

        // A false result signals that the requested page came back empty.
        return nameDtos.Any();
    }
}
