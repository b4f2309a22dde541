/*
 * Holds the bindable state of an account-lock banner: whether it is shown, a three-way lock state,
 * title and scope texts, a collection of detail rows, an expand/collapse toggle and an optional
 * override button with its command, endpoint and reason flag. Callers can fill it property by
 * property or through SetState, which passes the text through SetBannerText so that visibility
 * follows the text. Reset empties most of it, while ClearShippingOrder drops only the
 * order-specific details. Several properties are computed from others, so the setters that feed
 * them raise those properties' change notifications themselves.
 */
using OMS.Models.Shared.Customer.Hold.AccountLock;
using OMS.Resources;
using OMS.ViewModels.Customer.AccountLock.Models;
using MireDex.Client.Commands;
using MireDex.Client.ViewModels;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace OMS.ViewModels.Customer.AccountLock;

public class AccountLockBannerViewModel : NotificationObject
{
    private bool _isVisible;

    private bool _isOverridden;

    private bool _isOverrideAdminApproved;

    private string? _title;

    private string? _scopeLabel;

    private string? _refNo;

    private string? _inlineReasonLabel;

    private string? _inlineReasonValue;

    private bool _alwaysExpanded;

    private bool _isExpanded;

    private bool _showOverrideButton;

    private string? _overrideButtonLabel;

    private ICommand? _overrideCommand;

    /// <summary>
    /// Get-only, so bindings keep one instance; Reset and ClearShippingOrder empty it in place
    /// instead of replacing it.
    /// </summary>
    public ObservableCollection<AccountLockBannerField> Fields { get; } = [];

    /// <summary>
    /// Runs ToggleDetails, which does nothing while AlwaysExpanded is true.
    /// </summary>
    public DelegateCommand ToggleDetailsCommand => GetCommand(() => ToggleDetailsCommand, ToggleDetails);

    public bool IsVisible
    {
        get => _isVisible;
        set => SetProperty(() => IsVisible, ref _isVisible, value);
    }

    public bool IsOverridden
    {
        get => _isOverridden;
        set => SetProperty(() => IsOverridden, ref _isOverridden, value);
    }

    public bool IsOverrideAdminApproved
    {
        get => _isOverrideAdminApproved;
        set => SetProperty(() => IsOverrideAdminApproved, ref _isOverrideAdminApproved, value);
    }

    /// <summary>
    /// Derived from two flags: not overridden gives "locked", overridden without admin approval
    /// gives "overridden", and overridden with approval gives "approved". IsOverrideAdminApproved
    /// has no effect while IsOverridden is false.
    /// </summary>
    public string BannerStateKey => !IsOverridden
        ? "locked"
        : !IsOverrideAdminApproved
            ? "overridden"
            : "approved";

    public string? Title
    {
        get => _title;
        set => SetProperty(() => Title, ref _title, value);
    }

    public string? ScopeLabel
    {
        get => _scopeLabel;
        set => SetProperty(() => ScopeLabel, ref _scopeLabel, value);
    }

    public string? RefNo
    {
        get => _refNo;
        set => SetProperty(() => RefNo, ref _refNo, value);
    }

    public string? InlineReasonLabel
    {
        get => _inlineReasonLabel;
        set => SetProperty(() => InlineReasonLabel, ref _inlineReasonLabel, value);
    }

    public string? InlineReasonValue
    {
        get => _inlineReasonValue;
        set => SetProperty(() => InlineReasonValue, ref _inlineReasonValue, value);
    }

    public bool AlwaysExpanded
    {
        get => _alwaysExpanded;
    }

    public bool IsExpanded
    {
        get => _isExpanded;
        set
        {
            SetProperty(() => IsExpanded, ref _isExpanded, value);
            // EffectiveExpanded and DetailsToggleLabel are computed from this flag, so both are
            // raised here after the value is stored.
            RaisePropertyChanged(() => EffectiveExpanded);
            RaisePropertyChanged(() => DetailsToggleLabel);
        }
    }

    /// <summary>
    /// True when either flag is set, so AlwaysExpanded keeps the details open even while IsExpanded
    /// is false.
    /// </summary>
    public bool EffectiveExpanded => AlwaysExpanded || IsExpanded;

    public bool ShowDetailsToggle => !AlwaysExpanded;

    /// <summary>
    /// Follows EffectiveExpanded: the hide-details text while details are open, the details text
    /// while they are collapsed.
    /// </summary>
    public string DetailsToggleLabel => EffectiveExpanded
        ? Resources.Dictionary.l_hideDetails
        : Resources.Dictionary.l_details;

    public bool ShowOverrideButton
    {
        get => _showOverrideButton;
        set => SetProperty(() => ShowOverrideButton, ref _showOverrideButton, value);
    }

    public string? OverrideButtonLabel
    {
        get => _overrideButtonLabel;
        set => SetProperty(() => OverrideButtonLabel, ref _overrideButtonLabel, value);
    }

    public ICommand? OverrideCommand
    {
        get => _overrideCommand;
        set => SetProperty(() => OverrideCommand, ref _overrideCommand, value);
    }

    /// <summary>
    /// Returns the banner to hidden and collapsed, with no texts, no override button or command and
    /// no detail rows.
    /// </summary>
    public void Reset()
    {
        IsVisible = false;
        IsOverridden = false;
        IsOverrideAdminApproved = false;
        IsExpanded = false;
        Title = null;
        ScopeLabel = null;
        RefNo = null;
        InlineReasonLabel = null;
        InlineReasonValue = null;
        ShowOverrideButton = false;
        OverrideButtonLabel = null;
        OverrideCommand = null;
        Fields.Clear();
    }

    private bool _isError;

    private string? _overrideEndpoint;

    private bool _overrideNeedsReason;

    public bool IsError
    {
        get => _isError;
        set => SetProperty(() => IsError, ref _isError, value);
    }

    /// <summary>
    /// The server action the override button posts to.
    /// </summary>
    public string? OverrideEndpoint
    {
        get => _overrideEndpoint;
        set => SetProperty(() => OverrideEndpoint, ref _overrideEndpoint, value);
    }

    public bool OverrideNeedsReason
    {
        get => _overrideNeedsReason;
        set => SetProperty(() => OverrideNeedsReason, ref _overrideNeedsReason, value);
    }

    /// <summary>
    /// Shows a one-line banner with the given text; an empty text hides it.
    /// </summary>
    public void SetBannerText(string? text, bool isError)
    {
        Title = text;
        IsError = isError;
        // Visibility follows the text. Null, empty or whitespace-only text hides the banner even
        // though Title still receives it: "  " leaves Title as "  " and IsVisible false.
        IsVisible = !string.IsNullOrWhiteSpace(text);
    }

    /// <summary>
    /// Shows the state the server reported, with its override action.
    /// </summary>
    public void SetState(string? bannerText, bool isError, bool showOverrideButton, string? overrideEndpoint, bool overrideNeedsReason)
    {
        // The text and error flag are applied first, so visibility is settled before the override
        // fields are set.
        SetBannerText(bannerText, isError);
        ShowOverrideButton = showOverrideButton;
        OverrideEndpoint = overrideEndpoint;
        OverrideNeedsReason = overrideNeedsReason;
    }

    /// <summary>
    /// Drops the lock details of the previous ship order (scope, reference and detail rows), so a
    /// banner reused for another order shows only its own state.
    /// </summary>
    public void ClearShippingOrder()
    {
        // Title, IsVisible, IsError and the override fields are left as they are.
        ScopeLabel = null;
        RefNo = null;
        InlineReasonLabel = null;
        InlineReasonValue = null;
        Fields.Clear();
    }

    private void ToggleDetails()
    {
        // With details forced open, flipping IsExpanded would change nothing the banner shows, so
        // the toggle is skipped.
        if (AlwaysExpanded)
        {
            return;
        }

        IsExpanded = !IsExpanded;
    }
}
