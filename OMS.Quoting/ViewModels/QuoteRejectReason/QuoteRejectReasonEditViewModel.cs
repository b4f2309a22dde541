/*
 * Edits a single quote reject reason. An optional "Id" view param picks an existing record to
 * load; without one, the default model is edited as a new record. Save persists through the
 * service, asks the navigation manager to reload data, and closes the window with the service's
 * returned model as the result. Cancel closes the window flagged as cancelled.
 */
using MireDex.Client.Utils;
using OMS.Quoting.Models.QuoteRejectReason;
using OMS.Quoting.Services;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;
using System.Threading.Tasks;

namespace OMS.Quoting.ViewModels.QuoteRejectReason
{
    public class QuoteRejectReasonEditViewModel : EditViewModel<QuoteRejectReasonDto>
    {
        private readonly QuotingService _quotingService;

        public QuoteRejectReasonEditViewModel(IValidationManager validationManager,
                                              ViewParams viewParams,
                                              NavigationManager navigationManager,
                                              Messenger messenger,
                                              QuotingService quotingService)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            this._quotingService = quotingService;
        }

        #region Properties
        /// <summary>
        /// Name is required, while Description carries no rule.
        /// </summary>
        [RequiredRule]
        public string Name
        {
            get
            {
                return Model.Name;
            }
            set
            {
                SetProperty(() => Name, () => Model.Name, Model, value);
            }
        }

        public string Description
        {
            get
            {
                return Model.Description;
            }
            set
            {
                SetProperty(() => Description, () => Model.Description, Model, value);
            }
        }
        #endregion

        #region Methods
        protected override void InitViewParamsInternal()
        {
            // Without an "Id" entry, this method leaves Id unassigned, and InitializeInternal
            // skips the load.
            if (ViewParams.HasValue<long?>("Id"))
            {
                Id = ViewParams.Get<long?>("Id");
            }
        }

        protected override async Task<bool> InitializeInternal()
        {
            // The model is replaced before base initialization runs, so that step sees the loaded
            // record rather than the default one.
            if (Id.HasValue)
                Model = await _quotingService.LoadQuoteRejectReason(Id.Value);

            return await base.InitializeInternal();
        }

        protected override async Task<bool> Save(BaseChildControl window)
        {
            // The model the service returns, not the edited one, becomes the close result.
            // ReloadData is called before the window closes.
            var model = await _quotingService.SaveQuoteRejectReason(Model);
            NavigationManager.ReloadData(this);

            NavigationManager.CloseWindow(window, new CloseParameter
            {
                Result = model,
            });

            return true;
        }

        /// <summary>
        /// Closes with IsCancel and no Result, and nothing is saved.
        /// </summary>
        protected override void Cancel(BaseChildControl window)
        {
            NavigationManager.CloseWindow(window, new CloseParameter
            {
                IsCancel = true,
            });
        }
        #endregion
    }
}
