/*
 * Edits a single approval reason. InitViewParamsInternal reads Id from the view params, and
 * InitializeInternal loads the model from ApprovalReasonService when that Id is present. The
 * name's uniqueness is checked with the server after initialization and after every name edit.
 * Saving stores the model, broadcasts OnNewApprovalReasonAdded with the service result so open
 * lists can react, and then runs the base save with the window.
 */
using System.Threading.Tasks;
using MireDex.Client.Utils;
using OMS.Attributes;
using OMS.Remote.Services.Dictionaries;
using OMS.Resources;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Models.Shared.Dictionaries.ApprovalReason;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;

namespace OMS.ViewModels.Dictionary.ApprovalReason
{
    public class ApprovalReasonEditViewModel : EditViewModel<ApprovalReasonDto>
    {
        private readonly ApprovalReasonService _approvalReasonService;

        private bool _isNameUnique;

        public ApprovalReasonEditViewModel(IValidationManager validationManager,
            ViewParams viewParams,
            ApprovalReasonService approvalReasonService,
            NavigationManager navigationManager,
            Utils.Helpers.Messenger.Messenger messenger)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _approvalReasonService = approvalReasonService;
        }

        /// <summary>
        /// Set by ValidateNameUnique and read by the ServerUniqueRule on Name through
        /// IsUniqueProperty.
        /// </summary>
        public bool IsNameUnique
        {
            get => _isNameUnique;
            set
            {
                _isNameUnique = value;
                RaisePropertyChanged(() => IsNameUnique);
            }
        }
        [RequiredRule]
        [ServerUniqueRule(ErrorMessage = "Name is not unique.", IsUniqueProperty = "IsNameUnique")]
        [StringLengthRule(50)]
        public string Name
        {
            get => Model.Name;
            set
            {
                // Every assignment triggers a new uniqueness check, even when the name did not
                // change.
                SetProperty(() => Name, () => Model.Name, Model, value);
                ValidateNameUnique();
            }
        }

        [RequiredRule]
        [StringLengthRule(1000)]
        public string Description
        {
            get => Model.Description;
            set => SetProperty(() => Description, () => Model.Description, Model, value);
        }

        public bool UseWithSaleOrder => Model.UseWithSaleOrder;

        public bool UseWithPurchaseOrder => Model.UseWithPurchaseOrder;

        protected override void InitViewParamsInternal()
        {
            Id = ViewParams.Get<long?>("Id");
        }

        protected override async Task<bool> InitializeInternal()
        {
            // With no Id the dialog keeps its existing Model and acts as a new entry.
            if (Id.HasValue)
                Model = await _approvalReasonService.Get(Id.Value);

            var result = await base.InitializeInternal();
            // Runs after the model is loaded, so an existing name is checked before the user makes
            // any edit.
            ValidateNameUnique();

            return result;
        }

        protected override async Task<bool> Save(BaseChildControl window)
        {
            // The service save comes first, so the broadcast message carries the saved result.
            var res = await _approvalReasonService.Save(Model);
            Messenger.Send(EventMessageTypes.OnNewApprovalReasonAdded, res);

            return await base.Save(window);
        }

        /// <summary>
        /// An empty name counts as unique, which leaves the RequiredRule to report it. Otherwise
        /// the current Id is sent with the name. Because the method is async void, the result
        /// arrives after the setter returns, and only then is Name validated again.
        /// </summary>
        private async void ValidateNameUnique()
        {
            if (string.IsNullOrEmpty(Name))
            {
                IsNameUnique = true;
            }
            else
            {
                IsNameUnique = await _approvalReasonService.NameUnique(Id, Name);
            }

            Validate(() => Name);
            RaiseCanExecuteChanged();
        }
    }
}
