/*
 * Shows a bill profit-and-loss summary as its model and drives a separate detail view model from
 * it. Supplying a summary copies the bill id, item id and item name into the detail, then starts a
 * detail search without waiting for it. A null summary clears the detail instead. Initialization,
 * teardown, clearing and closing are each passed on to the detail as well.
 */
using System.Threading.Tasks;
using Microsoft.VisualStudio.Threading;

using MireDex.Client.Utils;

using OMS.ViewModels.Bill.Edit.ProfitAndLoss.Details;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Utils.Helpers.Messenger;
using OMS.Models.Shared.Bill.ProfitAndLoss;

namespace OMS.ViewModels.Bill.Edit.ProfitAndLoss.DetailedPanel
{
    public class BillProfitAndLossDetailedPanelViewModel: DetailedPanelViewModel<BillProfitAndLossSummaryDto>
    {
        #region ctor

        public BillProfitAndLossDetailedPanelViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, BillProfitAndLossDetailViewModel detail): base(validationManager, viewParams, navigationManager, messenger)
        {
            Detail = detail;
        }

        #endregion

        #region properties

        public BillProfitAndLossDetailViewModel Detail { get; }

        public long BillId { get; set; }

        public string BillNumber
        {
            // The bill number is stored on the detail, so it reads as null and ignores writes
            // while there is no detail.
            get => Detail?.BillNumber;
            set
            {
                if(Detail != null) Detail.BillNumber = value;
            }
        }

        #endregion

        #region forwarding

        public System.Collections.Generic.IList<OMS.Models.Shared.Dictionaries.ColorSelectorDto> ColorSelectors { get; set; }
        public string ItemName => Model?.ItemName;
        public string ItemDescription => Model?.ItemDescription;

        public BillProfitAndLossSummaryDto Totals => Model;

        #endregion

        #region initialization & destroy

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();
            await Detail.Initialize();
            return true;
        }

        protected override void InitData(BillProfitAndLossSummaryDto param)
        {
            InitModel(param);
			// Both names are computed from Model, so listeners are told about them explicitly
			// after the model changes.
			RaisePropertyChanged(() => ItemName);
			RaisePropertyChanged(() => ItemDescription);

			if (param == null)
			{
				Detail.ClearDetail();
				return;
			}

			// BillId is copied only here, so it must be set before data arrives, or the detail
			// keeps an older id.
			Detail.BillId = BillId;
			Detail.BillItemId = param.BillItemId;
			Detail.ItemCode = param.ItemName;
			// Not awaited, so this method returns before the search finishes.
			LoadDetailAsync().Forget();
		}
		protected override void DestroyInternal()
			{
				// The detail is destroyed before the base teardown runs.
				Detail?.Destroy();
				base.DestroyInternal();
			}

        #endregion

        #region overrides

        protected override void ClearDataInternal() => Detail.ClearDetail();
        protected override void ClosePanel()
        {
            base.ClosePanel();
            Detail.ClearDetail();
        }

		#endregion

		#region privates

		private async Task LoadDetailAsync()
		{
			await Detail.Search(true);
		}

		#endregion
	}
}
