/*
 * Holds the merchant access setting that a report list is filtered by, and starts a search from
 * it. The list it belongs to is set by the caller and held weakly, so ParentViewModel returns null
 * once that list is collected or was never set. Searching is allowed only after a setting with an
 * Id is chosen. Search then asks the parent to reload without awaiting it, and Clear empties the
 * choice.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Models.Shared.Payment.Merchant.Settings;
using OMS.Shared.Common;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Collections.Generic;

namespace OMS.ViewModels.Reports.MerchantOnlineTransactionReport;

public class MerchantOnlineTransactionFilterViewModel : ValidationViewModel
{
    /// <summary>
    /// A weak reference, so this filter does not keep its parent list alive; read it through
    /// ParentViewModel, which yields null when the target is gone.
    /// </summary>
    private WeakReferenceEx<IListViewModel> _parentViewModel;

    #region Fields

    private IList<MerchantAccessSettingShortModel> _accessSettings;
    private MerchantAccessSettingShortModel _selectedAccessSetting;

    #endregion
    #region Command

    public DelegateCommand SearchCommand => GetCommand(() => SearchCommand, Search, CanSearch);

    #endregion
    #region Properties

    public IListViewModel ParentViewModel
    {
        get { return _parentViewModel?.Target; }
        set { _parentViewModel = new WeakReferenceEx<IListViewModel>(value); }
    }

    public bool DisabledValidation { get; set; }

    [RequiredRule]
    public MerchantAccessSettingShortModel SelectedAccessSetting
    {
        get => _selectedAccessSetting;
        set => SetProperty(() => SelectedAccessSetting, ref _selectedAccessSetting, value);
    }

    public IList<MerchantAccessSettingShortModel> AccessSettings { get => _accessSettings; set => SetProperty(() => AccessSettings, ref _accessSettings, value); }
    #endregion

    public MerchantOnlineTransactionFilterViewModel(IValidationManager validationManager, NavigationManager navigationManager, Messenger messenger, ViewParams viewParams) : base(validationManager, navigationManager, messenger, viewParams)
    {
    }

    /// <summary>
    /// A setting whose Id is null counts as no selection, so SearchCommand stays disabled for it.
    /// </summary>
    public bool CanSearch() => SelectedAccessSetting?.Id != null;

    /// <summary>
    /// Forget drops the returned task without awaiting it. The null-conditionals skip the reload
    /// when the parent is gone or RefreshData returns null.
    /// </summary>
    private void Search() => ParentViewModel?.RefreshData()?.Forget();

    public void Clear()
    {
        SelectedAccessSetting = null;
    }
}
