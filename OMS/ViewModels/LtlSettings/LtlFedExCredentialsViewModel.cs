/*
 * Binds the FedEx LTL credential fields to the view and validates them all-or-nothing: once any
 * key field has text, the URL, API key, shipping account and, unless it is already stored, the
 * secret key must all be filled. OnModelLoaded records the API key as loaded, so a secret key
 * stored on the server counts as set only while the API key still matches it. IsConfigured reports
 * whether the settings are complete enough to use.
 */
using OMS.Models.Shared.LtlSettings;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Utils.Helpers.Messenger;
using MireDex.Client.Utils;
using System;
using System.Linq.Expressions;

namespace OMS.ViewModels.LtlSettings;

public class LtlFedExCredentialsViewModel : BaseLtlViewModel<FedExCredentialsDto>
{
    private string? _loadedApiKey;

    public LtlFedExCredentialsViewModel(
        IValidationManager validationManager,
        NavigationManager navigationManager,
        Messenger? messenger, ViewParams viewParams)
        : base(validationManager, navigationManager, messenger, viewParams)
    {
    }

    /// <summary>
    /// Only these four fields switch the required rules on; PaymentAccount,
    /// ThirdPartyBillingAccount and ShowAllPackageTypesAndOptions do not.
    /// </summary>
    public bool FieldsAreRequired => !string.IsNullOrWhiteSpace(Url) ||
                                     !string.IsNullOrWhiteSpace(ApiKey) ||
                                     !string.IsNullOrWhiteSpace(SecretKey) ||
                                     !string.IsNullOrWhiteSpace(ShippingAccount);
    public bool SecretKeyRequiredForValidation => FieldsAreRequired && !SecretKeyIsSet;

    #region FedEx

    /// <summary>
    /// The rules run in Order: the required check comes first, then the absolute-URI format check.
    /// </summary>
    [RequiredRule(IsEnableValidationProperty = nameof(FieldsAreRequired), Order = 0)]
    [UrlRule(UriKind.Absolute, Order = 1)]
    public string? Url
    {
        get => Model.Url;
        set => SetProperty(() => Url, () => Model.Url, Model, value);
    }

    [RequiredRule(IsEnableValidationProperty = nameof(FieldsAreRequired), Order = 0)]
    public string? ApiKey
    {
        get => Model.ApiKey;
        set => SetProperty(() => ApiKey, () => Model.ApiKey, Model, value);
    }

    [RequiredRule(IsEnableValidationProperty = nameof(SecretKeyRequiredForValidation), Order = 0)]
    public string? SecretKey
    {
        get => Model.SecretKey;
        set => SetProperty(() => SecretKey, () => Model.SecretKey, Model, value);
    }

    /// <summary>
    /// For example, with ApiKey "K1" loaded and a secret stored, this is true; typing a different
    /// key makes it false, so SecretKey becomes required.
    /// </summary>
    public bool SecretKeyIsSet => Model.SecretKeyIsSet && ApiKey == _loadedApiKey;

    /// <summary>
    /// The pattern accepts one to nine digits only: "123456789" passes, while "1234567890", "12-34"
    /// and an empty string fail.
    /// </summary>
    [RequiredRule(IsEnableValidationProperty = nameof(FieldsAreRequired), Order = 0)]
    [RegularExpressionRule("^[0-9]{1,9}$", "Shipping Account is invalid. It must be up to 9 digits long", Order = 1)]
    public string? ShippingAccount
    {
        get => Model.ShippingAccount;
        set => SetProperty(() => ShippingAccount, () => Model.ShippingAccount, Model, value);
    }

    public string? PaymentAccount
    {
        get => Model.PaymentAccount;
        set => SetProperty(() => PaymentAccount, () => Model.PaymentAccount, Model, value);
    }

    public bool ShowAllPackageTypesAndOptions
    {
        get => Model.ShowAllPackageTypesAndOptions;
        set => SetProperty(() => ShowAllPackageTypesAndOptions, () => Model.ShowAllPackageTypesAndOptions, Model, value);
    }

    public string? ThirdPartyBillingAccount
    {
        get => Model.ThirdPartyBillingAccount;
        set => SetProperty(() => ThirdPartyBillingAccount, () => Model.ThirdPartyBillingAccount, Model, value);
    }

    public bool IsConfigured =>
        !string.IsNullOrWhiteSpace(Url) &&
        !string.IsNullOrWhiteSpace(ApiKey) &&
        (SecretKeyIsSet || !string.IsNullOrWhiteSpace(SecretKey)) &&
        !string.IsNullOrWhiteSpace(ShippingAccount);

    #endregion

    protected override void OnModelLoaded()
    {
        // Records the API key as it was when loaded, for the comparison in SecretKeyIsSet.
        _loadedApiKey = Model.ApiKey;
    }
}
