/*
 * Edits one customer type: it loads the record by id when one is passed in, lets the user change
 * its name and parent, and saves it through the customer type service. Name reads and writes
 * straight through to the model. Each change of Name triggers a server check that sets
 * IsNameUnique for the uniqueness rule. Saving reports the result to other screens through the
 * messenger, and a search command fills the list of customer types offered as parents.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Attributes;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Dictionary.CustomerType;

public class CustomerTypeEditViewModel : EditViewModel<CustomerTypeDto>
{
    private readonly CustomerTypeService _service;
    private bool _isNameUnique;
    private CustomerTypeDto _parent;
    private ObservableRangeCollection<CustomerTypeDto> _customerTypes;

    public CustomerTypeEditViewModel(CustomerTypeService service,
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _service = service;
    }
    
    public AsyncDelegateCommand<Domain.Models.Filter.SearchFilterModel> SearchCustomerTypesCommand => GetAsyncCommand(() => SearchCustomerTypesCommand,
        e => SearchCustomerTypes(e));

    #region Properties

    /// <summary>
    /// The customer type unique name
    /// </summary>
    [ServerUniqueRule(Order = 1, IsUniqueProperty = "IsNameUnique", ErrorMessage = "Name is not unique.")]
    [RequiredRule(Order = 0)]
    [StringLengthRule(50, null, Order = 2)]
    public string Name
    {
        get => Model.Name;
        set
        {
            // The value lives on Model itself rather than in a field, so Save sends whatever Name
            // currently holds.
            SetProperty(() => Name, () => Model.Name, Model, value);
            ValidateNameUnique();
        }
    }
    
    public bool IsNameUnique
    {
        get => _isNameUnique;
        set => _isNameUnique = value;
    }
    
    public CustomerTypeDto Parent
    {
        get => _parent;
        set
        {
            // Model.ParentId changes only when the selection actually changes. Clearing the parent
            // sets it to null.
            if (SetProperty(() => Parent, ref _parent, value))
                Model.ParentId = value?.Id;
        }
    }
    
    public ObservableRangeCollection<CustomerTypeDto> CustomerTypes
    {
        get => _customerTypes;
        set => _customerTypes = value;
    }

    #endregion

    #region Methods

    protected override void InitViewParamsInternal()
    {
        if (ViewParams.HasValue<long?>(nameof(Id)))
        {
            Id = ViewParams.Get<long?>(nameof(Id));
        }
    }

    protected override async Task<bool> InitializeInternal()
    {
        if (Id.HasValue)
        {
            // The loaded record replaces the default model, and its name is checked once so the
            // loaded value also gets a uniqueness result.
            Model = await _service.Get(Id.Value);
            ValidateNameUnique();
        }

        return await base.InitializeInternal();
    }

    protected override async Task<bool> Save(BaseChildControl window)
    {
        // The mode must be taken before saving, because the save writes the returned id into Id.
        // After that, every record would look like an update.
        var mode = Id.HasValue ? OperationMode.Update : OperationMode.Add;
        Model.Id = Id = await _service.Save(Model);
        if (mode == OperationMode.Add)
        {
            // Only new records announce AddedNewModel; the list view reloads on CustomerTypeSaved
            // below.
            Messenger.Send<CustomerTypeDto>(EventMessageTypes.AddedNewModel, Model);
        }
        Messenger.Send<CustomerTypeDto>(EventMessageTypes.CustomerTypeSaved, Model);
        return true;
    }

    private async void ValidateNameUnique()
    {
        // An empty name counts as unique without a server call, which leaves the required rule to
        // report it.
        if (string.IsNullOrEmpty(Name))
        {
            IsNameUnique = true;
            return;
        }
        
        // Callers do not await this method, so validation and command state are refreshed here
        // once the server answers.
        IsNameUnique = await _service.NameUnique(Id, Name);
        Validate(() => Name);
        RaiseCanExecuteChanged();
    }
    
    private async Task<bool> SearchCustomerTypes(Domain.Models.Filter.SearchFilterModel filter)
    {
        IList<CustomerTypeDto> items = await _service.Search(new()
        {
            Skip = filter.Skip,
            Take = filter.Take,
            Query = filter.Query,
            Name = filter.Search,
            OrderDirection = filter.OrderDirection,
            OrderBy = filter.OrderBy,
            CurrentId = Model.Id,
        });

        // The CustomerTypes setter raises no change notification, which is why the explicit call
        // below is needed.
        CustomerTypes = new(items);
        RaisePropertyChanged(() => CustomerTypes);
        
        return true;
    }

    #endregion
}
