/*
 * Holds the request and response JSON text of one merchant log report entry for a detail panel.
 * InitData copies both strings from the given DTO, and ClearDataInternal resets them to null.
 */
using MireDex.Client.Utils;
using OMS.Models.Shared.Reports;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Reports.MerchantLogReport.DetailedPanels
{
    public class RequestResponseDetailedPanelViewModel : DetailedPanelViewModel<MerchantLogReportListItemDto>
    {
        #region Fields

        string _requestJson;
        string _responseJson;

        #endregion

        #region Constructors

        public RequestResponseDetailedPanelViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
        }

        #endregion

        #region Properties

        public string RequestJson
        {
            get => _requestJson;
            // The setters are private, so only InitData and ClearDataInternal change these values.
            private set => SetProperty(ref _requestJson, value);
        }

        public string ResponseJson
        {
            get => _responseJson;
            private set => SetProperty(ref _responseJson, value);
        }

        #endregion

        #region Methods

        protected override void InitData(MerchantLogReportListItemDto param)
        {
            // A null param leaves both properties null through ?., which is the same state
            // ClearDataInternal produces.
            RequestJson = param?.RequestJson;
            ResponseJson = param?.ResponseJson;
        }

        protected override void ClearDataInternal()
        {
            RequestJson = null;
            ResponseJson = null;
        }

        #endregion
    }
}
