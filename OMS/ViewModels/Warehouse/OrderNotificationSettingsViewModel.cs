/*
 * Backs the editor for an order's notification settings: a send-email switch, the recipient list
 * and the template to use, all read from and written to the model. Setup stores the order type,
 * action type and template type, and every later template search is scoped by them, so Setup
 * should run before the template picker searches. Template results arrive in pages that replace or
 * extend EmailTemplates. Command-state refreshes are passed on to the parent view model, so the
 * parent's commands re-evaluate when this editor's do.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Base;
using OMS.Domain.Models;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Dictionaries.EmailTemplate;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services.Dictionaries;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Extensions;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using IBaseViewModel = OMS.Core.Base.IBaseViewModel;

namespace OMS.ViewModels.Warehouse;

public class OrderNotificationSettingsViewModel : EditViewModel<OrderNotificationSettingsDto>
{
    private readonly EmailTemplateService _emailTemplateService;
    private ObservableRangeCollection<EmailTemplateDto> _emailTemplates;
    
    /// <summary>
    /// Scope values set by Setup; a null order type is sent as an empty order-type list, while a
    /// null action type or template type is passed as null.
    /// </summary>
    private BusinessObjectType? _orderType;
    
    private EmailTemplateActionType? _emailTemplateActionType;

    private EmailTemplateType? _templateType;

    /// <summary>
    /// The parent is kept in a WeakReferenceEx and read back through its Target.
    /// </summary>
    private WeakReferenceEx<IBaseViewModel> _parentViewModel;

    public OrderNotificationSettingsViewModel(IValidationManager validationManager, ViewParams viewParams,
        NavigationManager navigationManager, Messenger messenger, EmailTemplateService emailTemplateService) : base(
        validationManager, viewParams, navigationManager, messenger)
    {
        _emailTemplateService = emailTemplateService;
    }

    public IBaseViewModel ParentViewModel
    {
        get { return _parentViewModel?.Target; }
        // Each assignment wraps the value in a new WeakReferenceEx, replacing any earlier one.
        set { _parentViewModel = new WeakReferenceEx<IBaseViewModel>(value); }
    }

    public bool Notify => Model.Notify;

    /// <summary>
    /// EmailTo and EmailTemplate have rules that are enabled by SendEmail, so both are validated
    /// again, but only when SetProperty reports that the value was set.
    /// </summary>
    public bool SendEmail { get => Model.SendEmail; set { if (SetProperty(() => SendEmail, () => Model.SendEmail, Model, value)) { Validate(() => EmailTo); Validate(() => EmailTemplate); } } }

    /// <summary>
    /// The required rule runs first, then the email-list rule, and both apply only while SendEmail
    /// is true, so an empty EmailTo is accepted while sending is off.
    /// </summary>
    [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(SendEmail))]
    [EmailListRule(Order = 1, IsEnableValidationProperty = nameof(SendEmail))]
    public string EmailTo { get => Model.EmailTo; set => SetProperty(() => EmailTo, () => Model.EmailTo, Model, value); }

    /// <summary>
    /// A template is required only while SendEmail is true.
    /// </summary>
    [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(SendEmail))]
    public EmailTemplateDto EmailTemplate { get => Model.EmailTemplate; set => SetProperty(() => EmailTemplate, () => Model.EmailTemplate, Model, value); }

    public ObservableRangeCollection<EmailTemplateDto> EmailTemplates { get => _emailTemplates; set => SetProperty(() => EmailTemplates, ref _emailTemplates, value); }

    /// <summary>
    /// Only stores the scope and does not reload EmailTemplates; the action type and template type
    /// default to null.
    /// </summary>
    public void Setup(BusinessObjectType? orderType, EmailTemplateActionType? emailTemplateActionType = null, EmailTemplateType? templateType= null)
    {
        _orderType = orderType;
        _emailTemplateActionType = emailTemplateActionType;
        _templateType = templateType;
    }

    #region Commands

    public AsyncDelegateCommand<SearchFilterModel> SearchTemplatesCommand => GetAsyncCommand<
        AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchTemplatesCommand,
        SearchTemplatesAsync);

    #endregion

    #region Methods

    /// <summary>
    /// Also calls the parent's RaiseCanExecuteChanged, so the parent's commands are refreshed
    /// together with this one's.
    /// </summary>
    public override void RaiseCanExecuteChanged()
    {
        base.RaiseCanExecuteChanged();
        ParentViewModel.RaiseCanExecuteChanged();
    }

    private async Task<bool> SearchTemplatesAsync(SearchFilterModel filter)
    {
        // The search text, Skip and Take come from the picker's filter, and the three scope fields
        // come from Setup.
        var response = await _emailTemplateService.Search(new EmailTemplateFilter
        {
            Name = filter.Search,
            Skip = filter.Skip,
            Take = filter.Take,
            OrderTypes = _orderType == null ? new List<BusinessObjectType>() : new List<BusinessObjectType> { _orderType.Value },
            ActionType = _emailTemplateActionType,
            Type = _templateType
        });

        // Skip 0 starts a new list. For example, Skip 0 with Take 20 replaces EmailTemplates with
        // the first 20 results, and Skip 20 then appends the next page to that same collection.
        if (filter.Skip == 0)
        {
            EmailTemplates = new ObservableRangeCollection<EmailTemplateDto>(response);
        }
        else
        {
            EmailTemplates.AddRange(response);
        }

        // Returns whether this page held any templates.
        return response.Count > 0;
    }

    #endregion
    
    #region SelectedContactCards

    private ObservableCollection<IContactCardShortModel> _selectedContactCards;

    /// <summary>
    /// Read-only property with no setter, so the collection is exposed only as it is held in
    /// _selectedContactCards.
    /// </summary>
    public ObservableCollection<IContactCardShortModel> SelectedContactCards => _selectedContactCards;
    
    #endregion
    
    #region ContactCards
    
    private ObservableCollection<IContactCardShortModel> _contactCards;

    /// <summary>
    /// Assigning a new collection goes through SetProperty, so bindings see the replacement.
    /// </summary>
    public ObservableCollection<IContactCardShortModel> ContactCards { get => _contactCards; set => SetProperty(() => ContactCards, ref _contactCards, value); }
    #endregion
}
