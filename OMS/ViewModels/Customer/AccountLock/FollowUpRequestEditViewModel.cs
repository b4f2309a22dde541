/*
 * Reads the mode and the request from the view parameters and exposes the request's fields for
 * binding. In edit mode it sends the changed request to the follow-up request service.
 * InitViewParamsInternal has to run first, because Model and _isEditMode both come from it. Save
 * then closes the window with the stored request as its result.
 */
using System.Threading.Tasks;
using MireDex.Client.Utils;
using OMS.Models.Shared.Customer;
using OMS.Remote.Services.Customer;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Customer.AccountLock
{
    /// <summary>
    /// Shows a follow-up request (the approval application of an order's shipping override) and,
    /// opened in edit mode, lets its description be changed and saved.
    /// </summary>
    public class FollowUpRequestEditViewModel : EditViewModel<FollowUpRequestDto>
    {
        private readonly FollowUpRequestService _followUpRequestService;
        /// <summary>
        /// Set only in InitViewParamsInternal; IsEditMode, IsReadOnly and CanSave all read it.
        /// </summary>
        private bool _isEditMode;

        public FollowUpRequestEditViewModel(IValidationManager validationManager, ViewParams viewParams,
            NavigationManager navigationManager, Messenger messenger, FollowUpRequestService followUpRequestService)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _followUpRequestService = followUpRequestService;
        }

        public bool IsEditMode => _isEditMode;

        public bool IsReadOnly => !_isEditMode;

        public string Subject => Model?.Subject;

        public string Status => Model?.Status;

        public string OrderReference => Model?.OrderReference;

        public string Description
        {
            get => Model?.Description;
            set
            {
                // With no request loaded, the new text is dropped and no change is raised.
                if (Model == null)
                {
                    return;
                }

                Model.Description = value;
                RaisePropertyChanged(() => Description);
            }
        }

        protected override void InitViewParamsInternal()
        {
            // Edit mode holds only when the input parameter equals the edit mode key; a missing
            // parameter opens the request read-only.
            _isEditMode = ViewParams.Get<string>(Constants.InputParameterKey) == Constants.EditModeKey;
            var model = ViewParams.Get<FollowUpRequestDto>(Constants.InputModelKey);
            // A missing input model leaves any Model already set in place.
            if (model != null)
            {
                Model = model;
            }
        }

        /// <summary>
        /// Besides the base checks, saving needs edit mode and a loaded request, so a read-only
        /// view never reaches Save.
        /// </summary>
        protected override bool CanSave(BaseChildControl window) => _isEditMode && Model != null && base.CanSave(window);

        protected override async Task<bool> Save(BaseChildControl window)
        {
            var saved = await _followUpRequestService.Save(Model);
            // When the service returns null, the window still closes with the local model, so the
            // opener always gets a request back.
            NavigationManager.CloseWindow(window, new CloseParameter { IsCancel = false, Result = saved ?? Model });
            return true;
        }
    }
}
