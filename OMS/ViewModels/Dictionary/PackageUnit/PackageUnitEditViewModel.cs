/*
 * Edits one package unit record through Name, FromQty and ToQty, which read and write straight
 * through to Model and carry validation rules. When an Id arrives in the view parameters,
 * initialization loads the record from the service and checks its name. Every later change to Name
 * starts the same asynchronous uniqueness check on the server. The result goes into IsNameUnique,
 * which the ServerUniqueRule on Name reads, and then Name is revalidated. Save stores the model,
 * copies the returned id back and sends a refresh message.
 */
using System.Linq.Expressions;
using MireDex.Client.Utils;
using OMS.Attributes;
using OMS.Models.Shared.Dictionaries;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Dictionary.PackageUnit
{
    public class PackageUnitEditViewModel : EditViewModel<PackageUnitDto>
    {
        private readonly NavigationExplorer _navigationExplorer;
        private readonly PackageUnitService _packageUnitService;
        private bool _isNameUnique;

        public PackageUnitEditViewModel(IValidationManager validationManager, ViewParams viewParams,
            NavigationManager navigationManager, Messenger messenger, NavigationExplorer navigationExplorer,
            PackageUnitService packageUnitService)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _navigationExplorer = navigationExplorer;
            _packageUnitService = packageUnitService;
        }

        [RequiredRule(Order = 0)]
        [ServerUniqueRule(IsUniqueProperty = nameof(IsNameUnique), Order = 1, ErrorMessage = "Name is not unique.")]
        public string Name
        {
            get => Model.Name;
            set
            {
                SetProperty(() => Name, () => Model.Name, Model, value);
                ValidateName(value);
            }
        }

        [RequiredRule]
        public decimal? FromQty { get => Model.FromQty; set => SetProperty(() => FromQty, () => Model.FromQty, Model, value); }

        /// <summary>
        /// ToQty is checked against FromQty, so FromQty 10 with ToQty 5 fails while 10 and 10
        /// passes.
        /// </summary>
        [GreaterOrEqualsThanValueNumericRule(OppositeProperty = nameof(FromQty), ComparisonType = ComparisonType.GreaterOrEqual)]
        public decimal? ToQty { get => Model.ToQty; set => SetProperty(() => ToQty, () => Model.ToQty, Model, value); }

        public bool IsNameUnique
        {
            get => _isNameUnique;
            set => _isNameUnique = value;
        }

        protected override void InitViewParamsInternal()
        {
            // Id stays null when the parameter is missing, so InitializeInternal skips loading a
            // record.
            Id = ViewParams.Get<long?>("Id");
        }

        protected override async Task<bool> InitializeInternal()
        {
            if (Id.HasValue)
            {
                Model = await _packageUnitService.Get(Id.Value);
                ValidateName(Name);
            }

            return await base.InitializeInternal();
        }

        protected override async Task<bool> Save(BaseChildControl window)
        {
            var id = await _packageUnitService.Save(Model);

            // The id from the service is written back before the message goes out, so listeners
            // receive the stored record's id.
            Model.Id = id;
            Messenger.Send(EventMessageTypes.RefreshPackageUnit, Model);

            return true;
        }

        /// <summary>
        /// Called from the Name setter and from initialization without being awaited, so the setter
        /// returns before the server answers.
        /// </summary>
        private async void ValidateName(string value)
        {
            // Model.Id is sent with the name so the check is tied to the record being edited.
            var isUnique = await _packageUnitService.IsNameUnique(value, Model.Id);

            // A reply that arrives after Name has changed again is stale and is dropped. For
            // example, if a reply for "Bo" comes back after "Box" was typed, it is ignored, and
            // only the reply for "Box" sets IsNameUnique.
            if (value != Model.Name)
                return;

            IsNameUnique = isUnique;
            Validate(() => Name);
            RaiseCanExecuteChanged();
        }
    }
}
