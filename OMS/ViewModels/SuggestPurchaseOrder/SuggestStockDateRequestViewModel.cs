using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Models.Shared;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.SuggestPurchaseOrder
{
    /// <summary>
    /// View model of the suggest-stock date request, resolved by the locator (DependencyLocator.SuggestStockDateRequest):
    /// it shows the suggested line's dates from the SuggestStockDateRequestInputModel (view params, InputModel) with
    /// their quantities to edit; Save closes with the dates, Cancel with none.
    /// </summary>
    public class SuggestStockDateRequestViewModel : BaseViewModel
    {
        public SuggestStockDateRequestViewModel(NavigationManager navigationManager,
            Messenger messenger,
            ViewParams viewParams) : base(navigationManager, messenger, viewParams)
        {
        }

        public DelegateCommand SaveCommand => GetCommand<DelegateCommand, BaseChildControl>(() => SaveCommand, Save);

        public List<SuggestStockDateRequestItemModel> Dates { get; private set; }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();
            // The dates are edited as copies, so a cancelled dialog leaves the line's dates as they were.
            Dates = ViewParams.Get<SuggestStockDateRequestInputModel>(ViewParams.InputModel)?.Dates.Select(x => new SuggestStockDateRequestItemModel
            {
                Date = x.Date,
                Qty = x.Qty,
                IncomingQty = x.IncomingQty,
                RequestedQty = x.RequestedQty,
                ItemId = x.ItemId
            }).ToList() ?? new List<SuggestStockDateRequestItemModel>();
            return true;
        }

        private void Save(BaseChildControl window)
        {
            NavigationManager.CloseWindow(window, new CloseParameter { Result = Dates });
        }
    }
}
