/*
 * Extends the LTL settings view model for carriers that sign in through OAuth. It binds the client
 * id, the client secret and the sample-label flag, and offers commands that start authorization in
 * the browser or clear the stored token for the row's warehouse through AuthCodeCallbackService.
 * OnModelLoaded records the client id as loaded, so a secret already stored on the server counts
 * as set only while that id is unchanged. Subclasses supply Carrier and may react to credential
 * edits by overriding OnCredentialsChanged.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.LtlSettings;
using OMS.Remote.Services;
using OMS.Shared.Common.Enums;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Utils.Helpers.Messenger;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using System.Linq.Expressions;

namespace OMS.ViewModels.LtlSettings;

public abstract partial class LtlCredentialsViewModel<T> : BaseLtlViewModel<T> where T : OAuthLtlCredentialsDto, new()
{
    private readonly AuthCodeCallbackService _authCodeCallbackService;
    private readonly MessageDialog _messageDialog;
    private string? _loadedClientId;

    public abstract CarrierType Carrier { get; }

    public LtlCredentialsViewModel(
        IValidationManager validationManager,
        NavigationManager navigationManager,
        Messenger? messenger,
        ViewParams viewParams,
        AuthCodeCallbackService authCodeCallbackService,
        MessageDialog messageDialog)
        : base(validationManager, navigationManager, messenger, viewParams)
    {
        _authCodeCallbackService = authCodeCallbackService;
        _messageDialog = messageDialog;
    }

    /// <summary>
    /// The command can run only while IsValid is true, meaning no validation errors are present.
    /// </summary>
    public SimpleAsyncDelegateCommand AuthorizeCommand => this.GetAsyncCommand(() => AuthorizeCommand, Authorize, () => IsValid);

    public SimpleAsyncDelegateCommand CleanTokenCommand => this.GetAsyncCommand(() => CleanTokenCommand, CleanToken);

    /// <summary>
    /// Both credential fields become required as soon as either one holds non-blank text; when both
    /// are blank, the carrier stays unconfigured and passes validation.
    /// </summary>
    public virtual bool FieldsAreRequired => !string.IsNullOrWhiteSpace(ClientId) || !string.IsNullOrWhiteSpace(ClientSecret);
    /// <summary>
    /// The secret is not required when the server already holds one for the same client id.
    /// </summary>
    public bool ClientSecretRequiredForValidation => FieldsAreRequired && !ClientSecretIsSet;

    #region FedEx
    [RequiredRule(IsEnableValidationProperty = nameof(FieldsAreRequired), Order = 0)]
    public string? ClientId
    {
        get => Model.ClientId;
        set
        {
            // OnCredentialsChanged runs after every assignment, even when SetProperty reports no
            // change.
            SetProperty(() => ClientId, () => Model.ClientId, Model, value);
            OnCredentialsChanged();
        }
    }

    [RequiredRule(IsEnableValidationProperty = nameof(ClientSecretRequiredForValidation), Order = 0)]
    public string? ClientSecret
    {
        get => Model.ClientSecret;
        set
        {
            SetProperty(() => ClientSecret, () => Model.ClientSecret, Model, value);
            OnCredentialsChanged();
        }
    }

    /// <summary>
    /// For example, a model loaded with ClientId "A" and a stored secret gives true. Editing
    /// ClientId to "B" gives false, so ClientSecret becomes required again; changing it back to "A"
    /// gives true again.
    /// </summary>
    public bool ClientSecretIsSet => Model.ClientSecretIsSet && ClientId == _loadedClientId;

    public bool IsSampleLabel
    {
        get => Model.IsSampleLabel;
        set => SetProperty(() => IsSampleLabel, () => Model.IsSampleLabel, Model, value);
    }

    /// <summary>
    /// A client id plus either the stored secret, valid only for the same id, or a newly typed
    /// secret.
    /// </summary>
    public virtual bool IsConfigured =>
        !string.IsNullOrWhiteSpace(ClientId) && (ClientSecretIsSet || !string.IsNullOrWhiteSpace(ClientSecret));

    #endregion
    protected virtual void OnCredentialsChanged()
    {
    }

    protected override void OnModelLoaded()
    {
        _loadedClientId = Model.ClientId;
    }

    /// <summary>
    /// Gets the carrier's authorization page for this row's warehouse from the server and opens
    /// it in the browser; a server error is shown instead.
    /// </summary>
    private async Task Authorize()
    {
        ErrorModel<string> result = await _authCodeCallbackService.Get(Model.WarehouseId, Carrier);

        // A null result also reaches this branch; ErrorMessage is then passed on as null.
        if (result == null || !result.IsSuccess || string.IsNullOrWhiteSpace(result.Model))
        {
            _messageDialog.Show(result?.ErrorMessage);
            return;
        }

        // UseShellExecute is true so the URL opens in the default browser handler instead of being
        // run as an executable.
        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(result.Model) { UseShellExecute = true });
    }

    /// <summary>
    /// Clears the carrier's stored token for this row's warehouse on the server; a refusal is
    /// shown, and on success the row no longer holds a token.
    /// </summary>
    private async Task CleanToken()
    {
        if (!await _authCodeCallbackService.CleanToken(Model.WarehouseId, Carrier))
        {
            _messageDialog.Show(OMS.Resources.Dictionary.m_SomethingWentWrong);
            return;
        }

        // The local token flag is reset only when the model is a UPSCredentialsDto; for any other
        // credential type, the model is left as it is.
        if (Model is OMS.Models.Shared.LtlSettings.UPS.UPSCredentialsDto ups)
        {
            ups.TokenIsSet = false;
        }
    }
}
