/*
 * Backs the window that creates or edits a user task type: its name, limited to 50 characters and
 * checked for uniqueness on the server, and the business record kind it applies to, chosen from
 * EntityTypeOptions. InitializeInternal loads the type when an Id was passed and starts the name
 * check; each Name edit repeats the check. SaveModelAsync stores the model and keeps the returned
 * id. SaveModelAsync and Delete both send EntityAddOrEdited, and the task type list reloads when
 * it receives that message.
 */
using OMS.Attributes;
using OMS.Domain;
using OMS.Models.Shared.UserTask;
using OMS.Remote.Services.Dictionaries;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Navigation;
using OMS.Shared.Common.Enums;
using OMS.ViewModels.Core.Locators;

namespace OMS.ViewModels.Dictionary.UserTaskType
{
    public partial class UserTaskTypeEditViewModel : EditViewModel<UserTaskTypeDto>
    {
        /// <summary>
        /// Stays false until ValidateNameUnique first sets it.
        /// </summary>
        private bool _isNameUnique;
        private readonly UserTaskTypeService _userTaskTypeService;
        private readonly MessageDialog _messageDialog;

        public UserTaskTypeEditViewModel(IValidationManager validationManager, ViewParams viewParams,
            NavigationManager navigationManager, Messenger messenger,
            UserTaskTypeService userTaskTypeService, MessageDialog messageDialog)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _userTaskTypeService = userTaskTypeService;
            _messageDialog = messageDialog;
            // Only these business record kinds can be picked as a category's entity type; anything
            // else never appears in the drop-down. A saved category given UserTask can be deleted here.
            BusinessObjectType[] values = { BusinessObjectType.Customer, BusinessObjectType.Invoice, BusinessObjectType.Organization, BusinessObjectType.Quote, BusinessObjectType.Supplier, BusinessObjectType.SupplierOrder, BusinessObjectType.SupplierQuote, BusinessObjectType.Product, BusinessObjectType.HrEmployee, BusinessObjectType.Warehouse, BusinessObjectType.Assortment, BusinessObjectType.Cash, BusinessObjectType.UserTask };

            // Each option wraps one enum value with an empty argument array, in the array's order.
            // The list is fixed at construction.
            EntityTypeOptions = values.Select(t =>
            {
                var viewModel = new EnumValueViewModel<BusinessObjectType>
                {
                    EnumValue = t,
                    ValueArgs = new object[0]
                };
                return viewModel;
            }).ToList();
        }

        /// <summary>
        /// The command receives the window as its parameter, and CanDelete decides whether it is
        /// enabled.
        /// </summary>
        public DelegateCommand DeleteCommand => GetCommand<DelegateCommand, BaseChildControl>(() => DeleteCommand,
            Delete, CanDelete);

        public IList<EnumValueViewModel<BusinessObjectType>> EntityTypeOptions { get; }

        public BusinessObjectType? SelectedBusinessObjectType
        {
            // The model stores the enum as its int value, and null maps to null in both
            // directions. For example, an id holding (int)BusinessObjectType.UserTask reads back
            // as UserTask.
            get => Model.BusinessObjectTypeId == null ? (BusinessObjectType?)null : (BusinessObjectType?)Model.BusinessObjectTypeId.Value;
            set
            {
                Model.BusinessObjectTypeId = value == null ? (int?)null : (int)value.Value;
                RaisePropertyChanged(() => SelectedBusinessObjectType);
            }
        }

        public bool IsNameUnique => _isNameUnique;

        /// <summary>
        /// The rules run in Order 0 to 2: required, then the server uniqueness flag named
        /// IsNameUnique, then a limit of 50 characters.
        /// </summary>
        [RequiredRule(Order = 0)]
        [ServerUniqueRule(Order = 1, IsUniqueProperty = "IsNameUnique",
            ErrorMessage = "Name is not unique.")]
        [StringLengthRule(50, null, Order = 2)]
        public string Name
        {
            get => Model.Name;
            set
            {
                SetProperty(() => Name, () => Model.Name, Model, value);
                // Called after every set, so each edit starts a fresh server check.
                ValidateNameUnique();
            }
        }

        /// <summary>
        /// An empty name counts as unique without a server call, which leaves RequiredRule to
        /// report it. Both branches then announce IsNameUnique, revalidate Name and re-evaluate
        /// command availability.
        /// </summary>
        private async void ValidateNameUnique()
        {
            if (string.IsNullOrEmpty(Name))
            {
                _isNameUnique = true;
                RaisePropertyChanged(() => IsNameUnique);
                Validate(() => Name);
                RaiseCanExecuteChanged();
                return;
            }

            // Id is null for a new task type and is passed as it is.
            _isNameUnique = await _userTaskTypeService.NameUnique(Id, Name);
            RaisePropertyChanged(() => IsNameUnique);
            Validate(() => Name);
            RaiseCanExecuteChanged();
        }

        private async void Delete(BaseChildControl window)
        {
            // CanDelete guarantees a saved Id; the list is told and the window is closed only when the server reports success.
            if (await _userTaskTypeService.Delete(Model.Id!.Value))
            {
                Messenger.Send(EventMessageTypes.EntityAddOrEdited, true);
                NavigationManager.CloseWindow(window);
            }
        }

        /// <summary>
        /// Delete is offered only for a category that is already saved and whose entity type, as
        /// picked in the drop-down, is UserTask.
        /// </summary>
        private bool CanDelete(BaseChildControl window)
        {
            return Model.Id != null && SelectedBusinessObjectType == BusinessObjectType.UserTask;
        }

        protected override void InitViewParamsInternal()
        {
            // A missing Id means a new task type.
            Id = ViewParams.Get<long?>("Id");
        }

        protected override async Task<bool> InitializeInternal()
        {
            // Only an existing task type is fetched; for a new one nothing is loaded here.
            if (Id.HasValue)
                Model = await _userTaskTypeService.Get(Id.Value);

            await base.InitializeInternal();
            // Because the method is async void, initialization returns before the server answers.
            ValidateNameUnique();

            return true;
        }

        /// <summary>
        /// Stores the task type, copies its new id onto the model and tells the task type list.
        /// </summary>
        protected override async Task<bool> SaveModelAsync(BaseChildControl window)
        {
            // After this, a new task type has a non-null Id, so it counts as saved for CanDelete.
            Model.Id = (await _userTaskTypeService.Save(Model)).Id;
            Messenger.Send(EventMessageTypes.EntityAddOrEdited, true);

            return true;
        }
    }
}
