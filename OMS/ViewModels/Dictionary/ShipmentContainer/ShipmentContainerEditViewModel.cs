/*
 * Backs the form for creating or editing a shipment container record (a NameDescriptionDto).
 * Initialization reads an optional Id from the view parameters and, when one is present, loads
 * that record from the shipment container service. Each change to Name asks the server whether the
 * name is free, stores the answer in IsNameUnique for the ServerUniqueRule, then revalidates.
 * Saving stores the record through the service, replaces Model with the returned entity and
 * broadcasts it so list views can refresh.
 */
using MireDex.Client.Utils;
using OMS.Attributes;
using OMS.Models.Shared.Base;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.View.Core.UserControls.Base;
using System.Threading.Tasks;
using System.Windows;

namespace OMS.ViewModels.Dictionary.ShipmentContainer
{
    public class ShipmentContainerEditViewModel : EditViewModel<NameDescriptionDto>
    {
        private readonly ShipmentContainerService _shipmentContainerService;
        private bool _isNameUnique;

        /// <summary>
        /// Read by the ServerUniqueRule on Name; only ValidateNameUnique sets it.
        /// </summary>
        public bool IsNameUnique
        {
            get => _isNameUnique;
            private set => _isNameUnique = value;
        }

        public ShipmentContainerEditViewModel(IValidationManager validationManager,
            ViewParams viewParams,
            ShipmentContainerService shipmentContainerService,
            NavigationManager navigationManager,
            Messenger messenger)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _shipmentContainerService = shipmentContainerService;
        }

        /// <summary>
        /// Rules run in Order: required first, then the server uniqueness flag, then a 50-character
        /// limit.
        /// </summary>
        [RequiredRule(Order = 0)]
        [ServerUniqueRule(Order = 1, IsUniqueProperty = nameof(IsNameUnique), ErrorMessage = "Name is not unique.")]
        [StringLengthRule(50, Order = 2)]
        public string Name
        {
            get => Model.Name;
            set
            {
                SetProperty(() => Name, () => Model.Name, Model, value);
                // Starts the uniqueness check without waiting for it, so the validation result for
                // Name arrives after the setter returns.
                ValidateNameUnique();
            }
        }

        [StringLengthRule(1000, Order = 0)]
        public string Description
        {
            get => Model.Description;
            set => SetProperty(() => Description, () => Model.Description, Model, value);
        }

        protected override void InitViewParamsInternal()
        {
            // A missing Id means a new record is being created.
            Id = ViewParams.Get<long?>("Id");
        }

        protected override async Task<bool> InitializeInternal()
        {
            if (await base.InitializeInternal() is not true)
            {
                return false;
            }

            // With no Id there is nothing to load, so initialization succeeds.
            if (!Id.HasValue)
            {
                return true;
            }

            Model = await _shipmentContainerService.Get(Id.Value);
            if (Model != null)
            {
                ValidateNameUnique();
            }

            // A null result from Get means the record could not be loaded, so initialization
            // reports failure.
            return Model != null;
        }

        protected async override Task<bool> Save(BaseChildControl window)
        {
            var createdEntity = await _shipmentContainerService.Save(Model);

            if (createdEntity == null)
            {
                return false;
            }

            // The entity returned by Save becomes the model from here on.
            Model = createdEntity;
            // The shipment container list reloads when it receives this message.
            Messenger.Send(EventMessageTypes.AddedShipmentContainer, Model);
            return true;
        }

        private async void ValidateNameUnique()
        {
            // An empty name skips the server call and counts as unique, which leaves RequiredRule
            // to report the error.
            if (string.IsNullOrEmpty(Name))
            {
                IsNameUnique = true;
                Validate(() => Name);
                RaiseCanExecuteChanged();
                return;
            }
            // Passes Id along with the name; Id is null for a new record.
            IsNameUnique = await _shipmentContainerService.NameUnique(Id, Name);
            Validate(() => Name);
            RaiseCanExecuteChanged();
        }
    }
}
