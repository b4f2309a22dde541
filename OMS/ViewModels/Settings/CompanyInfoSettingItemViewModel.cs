/*
 * Edits one company information entry inside a CustomCompanyDataSettingsViewModel. Company,
 * billing and shipping details are read-only projections of Model, and CompanyName carries a
 * required rule. A shipping method search fills ShippingMethods from ShippingMethodService. An
 * injected UploadImageViewModel is configured in InitializeInternal and writes the chosen image id
 * back to Model.ImageId through its ImageIdChanged event. DestroyInternal detaches and destroys
 * that image view model, and any property change that succeeds also refreshes the parent's command
 * state.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Remote.Services.Dictionaries;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Threading.Tasks;
using OMS.Core.Base;
using CoreBase = OMS.Core.Base;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.View;
using OMS.Utils;
using OMS.Remote.Services;
using TNotificationObject = MireDex.Client.ViewModels.NotificationObject;
using TViewParams = MireDex.Client.Utils;
using TUtilsMessenger = OMS.Utils.Helpers.Messenger;
using OMS.Shared.Common.Extensions;

namespace OMS.ViewModels.Settings;

public class CompanyInfoSettingItemViewModel : EditViewModel<CompanyInfoSettingDto>
{
    #region Fields

    private readonly ShippingMethodService _shippingMethodService;
    private readonly FileStorageService _fileStorageService;
    /// <summary>
    /// Current search results. Each search replaces this with a new collection instead of filling
    /// the existing one.
    /// </summary>
    private ObservableRangeCollection<NameDto> _shippingMethods;
    private WeakReferenceEx<CustomCompanyDataSettingsViewModel> _parentViewModel;

    #endregion

    #region Constructors

    /// <summary>
    /// The upload view model is stored as given; DestroyInternal later unhooks it and destroys it.
    /// </summary>
    public CompanyInfoSettingItemViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, ShippingMethodService shippingMethodService,
        FileStorageService fileStorageService, UploadImageViewModel uploadImageViewModel) : base(validationManager, viewParams, navigationManager, messenger)
    {
        _shippingMethodService = shippingMethodService;
        _fileStorageService = fileStorageService;
        UploadImageViewModel = uploadImageViewModel;
    }

    #endregion

    #region Properties

    public CustomCompanyDataSettingsViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<CustomCompanyDataSettingsViewModel>(value);
    }

    #region View Models

    public UploadImageViewModel UploadImageViewModel { get; set; }

    #endregion

    /// <summary>
    /// Returns the same value as CompanyName.
    /// </summary>
    public string Name => CompanyName;
    /// <summary>
    /// Read-only projection of Model.CompanyName. Initialize validates it once after setup, so a
    /// missing name is flagged right away.
    /// </summary>
    [RequiredRule]
    public string CompanyName => Model.CompanyName;
    public string Slogan => Model.Slogan;
    public string Phone => Model.Phone;
    public string Fax => Model.Fax;
    public string Email => Model.Email;
    public string Website => Model.Website;
    public string BillingAddress => Model.BillingAddress;
    public string BillingAddressState => Model.BillingAddressState;
    public string BillingAddressCity => Model.BillingAddressCity;
    public string BillingAddressZipCode => Model.BillingAddressZipCode;
    public string BillingAddressCountry => Model.BillingAddressCountry;

    public string ShippingAddress => Model.ShippingAddress;
    public string ShippingAddressName => Model.ShippingAddressName;
    public string ShippingAddressState => Model.ShippingAddressState;
    public string ShippingAddressCity => Model.ShippingAddressCity;
    public string ShippingAddressZipCode => Model.ShippingAddressZipCode;
    public string ShippingAddressCountry => Model.ShippingAddressCountry;
    public string TermsAndConditions => Model.TermsAndConditions;
    public bool UseShippingAddressInPdf => Model.UseShippingAddressInPdf;
    public bool UseInPackingSlipPdf => Model.UseInPackingSlipPdf;
    public bool UseInInvoicePdf => Model.UseInInvoicePdf;
    public bool UseInCustomerCreditPdf => Model.UseInCustomerCreditPdf;
    public NameDto SelectedShippingMethod => Model.DefaultShippingMethod;
    public ObservableRangeCollection<NameDto> ShippingMethods { get => _shippingMethods; private set => SetProperty(() => ShippingMethods, ref _shippingMethods, value); }

    #region Commands

    public AsyncDelegateCommand<SearchFilterModel> SearchShippingMethodsByNameCommand => GetAsyncCommand(() => SearchShippingMethodsByNameCommand, SearchShippingMethodsByName);

    #endregion

    #endregion

    #region Methods

    #region Command Methods

    /// <summary>
    /// Serves only the first page. Any filter with Skip other than 0, such as Skip 20, returns
    /// false without searching and leaves ShippingMethods unchanged. Only the search text is passed
    /// on.
    /// </summary>
    private async Task<bool> SearchShippingMethodsByName(SearchFilterModel filter)
    {
        if (filter.Skip != 0)
            return false;

        await SearchShippingMethodsByNameAsync(filter.Search);

        return true;
    }

    #endregion

    #region Logic Methods

    /// <summary>
    /// Builds a fresh filter that holds just the name, then replaces the whole list with the
    /// service result.
    /// </summary>
    private async Task SearchShippingMethodsByNameAsync(string name)
    {
        var shippingMethodDtos = await _shippingMethodService.Search(new SearchFilterModel { Search = name });

        ShippingMethods = new ObservableRangeCollection<NameDto>(shippingMethodDtos);
    }

    /// <summary>
    /// Handler for UploadImageViewModel.ImageIdChanged. A null id is stored on the model as null.
    /// </summary>
    private void ImageIdChanged(object sender, long? e)
    {
        Model.ImageId = e;
    }

    #endregion

    #region Override Methods

    protected override bool SetProperty(System.Linq.Expressions.Expression<System.Func<object>> firstExpression, System.Linq.Expressions.Expression<System.Func<object>> secondExpression, object obj, object value, bool skipPropertyRaise = false, bool skipCanExecuteRaise = false)
    {
        var result = base.SetProperty(firstExpression, secondExpression, obj, value, skipPropertyRaise, skipCanExecuteRaise);
        if (result && !skipCanExecuteRaise)
            ParentViewModel?.RaiseCanExecuteChanged();

        return result;
    }
    /// <summary>
    /// ParentViewModel must be assigned before this runs, because its BusinessObjectType is read
    /// directly. The image id, source id and source type are all set before
    /// UploadImageViewModel.Initialize, so it starts with them. Internal maps to
    /// InternalSettingImage and Customer maps to ClientSettingImage; any other type leaves
    /// SourceType unchanged.
    /// </summary>
    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();

        UploadImageViewModel.ImageId = Model.ImageId;
        UploadImageViewModel.SourceId = Model.Id;
        UploadImageViewModel.ImageIdChanged += ImageIdChanged;
        UploadImageViewModel.ShowDeleteButton = false;

        if(ParentViewModel.BusinessObjectType == BusinessObjectType.Internal)
        {
            UploadImageViewModel.SourceType = Shared.Common.Enums.Storage.StorageSourceType.InternalSettingImage;
        }else if(ParentViewModel.BusinessObjectType == BusinessObjectType.Customer)
        {
            UploadImageViewModel.SourceType = Shared.Common.Enums.Storage.StorageSourceType.ClientSettingImage;
        }

        await UploadImageViewModel.Initialize();

        return true;
    }

    /// <summary>
    /// Unsubscribes before destroying the upload view model, then clears the reference so that a
    /// second call skips this block.
    /// </summary>
    protected override void DestroyInternal()
    {
        base.DestroyInternal();

        if (UploadImageViewModel != null)
        {
            UploadImageViewModel.ImageIdChanged -= ImageIdChanged;
            UploadImageViewModel.Destroy();
            UploadImageViewModel = null;
        }
    }

    /// <summary>
    /// Validates CompanyName right after base initialization, so the required rule reports a
    /// missing name straight away.
    /// </summary>
    public override async Task Initialize()
    {
        await base.Initialize();

        Validate(() => CompanyName);
    }
    #endregion

    #endregion
}
