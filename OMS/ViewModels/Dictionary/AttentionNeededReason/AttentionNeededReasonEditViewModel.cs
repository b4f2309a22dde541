/*
 * Edit screen view model for an attention-needed reason. It reads an optional Id from the view
 * parameters and, when the Id is present, loads the stored reason from the service. Name and
 * Description are bound to the model, and the other fields are read-only. On load and on each Name
 * change it asks the service whether the name is unique, and keeps the answer in a flag that the
 * ServerUniqueRule on Name reads through IsNameUnique. Saving writes the model through the service
 * and copies the returned id back before sending the message.
 */
using OMS.Attributes;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.View.Core.UserControls.Base;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Controls;

namespace OMS.ViewModels.Dictionary.AttentionNeededReason
{
    public class AttentionNeededReasonEditViewModel : EditViewModel<AttentionNeededReasonDto>
    {
        #region Fields
        private readonly AttentionNeededReasonService _attentionNeededReasonService;

        /// <summary>
        /// Defaults to false until ValidateNameUnique sets it from the server answer or from an
        /// empty name.
        /// </summary>
        private bool _isNameUnique;

        #endregion

        #region Constructors

        public AttentionNeededReasonEditViewModel(IValidationManager validationManager, ViewParams viewParams, AttentionNeededReasonService attentionNeededReasonService, NavigationManager navigationManager, Messenger messenger)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _attentionNeededReasonService = attentionNeededReasonService;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Fixed list of eight BusinessObjectType values, built once per instance; the
        /// BusinessObjectType property below has no setter in this class.
        /// </summary>
        public IList<BusinessObjectType> AvailableOrderTypes { get; } = new List<BusinessObjectType> { BusinessObjectType.Brand, BusinessObjectType.AccountReceivable, BusinessObjectType.Order, BusinessObjectType.PurchaseOrder, BusinessObjectType.Location, BusinessObjectType.ItemConfigGroup, BusinessObjectType.SaleOrder, BusinessObjectType.File };

        public bool IsNameUnique
        {
            get => _isNameUnique;
        }

        /// <summary>
        /// The Order values rank the rules: required first, then the server flag named by
        /// IsUniqueProperty, then a 50-character limit.
        /// </summary>
        [RequiredRule(Order = 0)]
        [ServerUniqueRule(Order = 1, IsUniqueProperty = "IsNameUnique", ErrorMessage = "Name is not unique.")]
        [StringLengthRule(50, Order = 2)]
        public string Name
        {
            get => Model.Name;
            set
            {
                SetProperty(() => Name, () => Model.Name, Model, value);
                // Runs after the model is updated so the server check sees the new name; the
                // setter returns before the answer comes.
                ValidateNameUnique();
            }
        }
        [StringLengthRule(1000, Order = 0)]
        public string Description
        {
            get => Model.Description;
            set => SetProperty(() => Description, () => Model.Description, Model, value);
        }

        public BusinessObjectType BusinessObjectType
        {
            get => Model.BusinessObjectType;
        }

        public bool AvailableInRoutesMobileApp
        {
            get => Model.AvailableInRoutesMobileApp;
        }

        #endregion

        #region Methods

        protected override void InitViewParamsInternal()
        {
            // With a null Id nothing is loaded and the model from the base initialization stays in
            // place.
            Id = ViewParams.Get<long?>("Id");
        }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            if (Id.HasValue)
            {
                // Replaces the model with the stored record, then checks its name so the unique
                // flag matches what was loaded.
                Model = await _attentionNeededReasonService.Get(Id.Value);
                ValidateNameUnique();
            }

            return true;
        }

        /// <summary>
        /// Stores the reason, takes the stored id onto the model (the openers read it) and tells the
        /// reason list.
        /// </summary>
        protected override async Task<bool> SaveModelAsync(BaseChildControl window)
        {
            Model.Id = (await _attentionNeededReasonService.Save(Model)).Id;
            // Sent after the id is copied, so receivers get the model with its stored id.
            Messenger.Send(EventMessageTypes.AttentionNeededReasonEditCreateEvent, Model);

            return true;
        }

        private async void ValidateNameUnique()
        {
            // An empty or null name never fails the uniqueness rule and causes no server call.
            if (string.IsNullOrEmpty(Name))
            {
                _isNameUnique = true;
                return;
            }

            // Async void: the name is validated again once the answer comes, and an exception
            // here cannot be awaited by a caller.
            _isNameUnique = await _attentionNeededReasonService.NameUnique(Id, Name);
            Validate(() => Name);
            RaiseCanExecuteChanged();
        }

        #endregion
    }
}
