/*
 * Shows two cost views of one purchase order, a summary and a per-item detail, and drives them as
 * a pair. On initialization the order id is read from the view parameters and given to both
 * children, and then each child is initialized in turn, summary first. Refresh and clear-filter go
 * to both children. Export goes only to the child whose radio flag is set, so the two radio flags
 * act as the view selector.
 */
using MireDex.Client.Commands;
using OMS.Resources;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using System.Windows;
using OMS.ViewModels.PurchaseOrder.Edit.PurchaseOrderCostInfo.Summary;
using OMS.ViewModels.PurchaseOrder.Edit.PurchaseOrderCostInfo.Details;
using System.Threading.Tasks;
using MireDex.Client.Utils;

namespace OMS.ViewModels.PurchaseOrder.Edit.PurchaseOrderCostInfo
{
    public class PurchaseOrderCostInfoViewModel : BaseViewModel
    {
        /// <summary>
        /// These back the view selector. Neither setter clears the other flag, so ExportExcelAsync
        /// checks each one on its own.
        /// </summary>
        private bool _summaryRadioButtonIsChecked;
        private bool _itemDetailRadioButtonIsChecked;

        public PurchaseOrderCostInfoViewModel(NavigationManager navigationManager, Messenger messenger, ViewParams viewParams, 
            PurchaseOrderCostInfoSummaryViewModel purchaseOrderCostInfoSummary, PurchaseOrderCostInfoDetailViewModel purchaseOrderCostInfoDetail) : base(
            navigationManager, messenger, viewParams)
        {
            // The children are injected rather than created here. Their properties are get-only,
            // so the same two instances serve this view model for its whole life.
            PurchaseOrderCostInfoSummary = purchaseOrderCostInfoSummary;
            PurchaseOrderCostInfoDetail = purchaseOrderCostInfoDetail;
        }

        public DelegateCommand ClearFilterCommand => GetCommand(() => ClearFilterCommand, ClearFilter);

        public SimpleAsyncDelegateCommand ExportExcelCommand =>
            GetAsyncCommand(() => ExportExcelCommand, ExportExcelAsync);
        
        public PurchaseOrderCostInfoSummaryViewModel PurchaseOrderCostInfoSummary { get; }
        
        public PurchaseOrderCostInfoDetailViewModel PurchaseOrderCostInfoDetail { get; }

        public bool SummaryRadioButtonIsChecked
        {
            get => _summaryRadioButtonIsChecked;
            set
            {
                _summaryRadioButtonIsChecked = value;
                RaisePropertyChanged(() => SummaryRadioButtonIsChecked);
            }
        }
        public bool ItemDetailRadioButtonIsChecked { get => _itemDetailRadioButtonIsChecked; set { _itemDetailRadioButtonIsChecked = value; RaisePropertyChanged(() => ItemDetailRadioButtonIsChecked); } }
        
        
        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            var purchaseOrderId = ViewParams.Get<long>("Id");
            
            // The summary is the default view and is selected before either child loads.
            SummaryRadioButtonIsChecked = true;
            // The id is assigned to both children before either child's Initialize is called, so
            // it is in place when they load.
            PurchaseOrderCostInfoSummary.PurchaseOrderId = purchaseOrderId;
            PurchaseOrderCostInfoDetail.PurchaseOrderId = purchaseOrderId;
            
            // The calls are awaited one after the other, so the detail starts initializing only
            // after the summary has finished.
            await PurchaseOrderCostInfoSummary.Initialize();
            await PurchaseOrderCostInfoDetail.Initialize();
            
            return true;
        }
        
        /// <summary>
        /// The external-refresh flag is not used here; both children are refreshed in sequence on
        /// every call.
        /// </summary>
        protected override async Task RefreshDataInternal(bool extertalRefresh = false)
        {
            await PurchaseOrderCostInfoSummary.RefreshData();
            await PurchaseOrderCostInfoDetail.RefreshData();
        }

        private void ClearFilter()
        {
            PurchaseOrderCostInfoSummary.Clear();
            PurchaseOrderCostInfoDetail.Clear();
        }

        /// <summary>
        /// If both flags are true, both exports run, summary first. If neither flag is set, nothing
        /// is exported.
        /// </summary>
        private async Task ExportExcelAsync()
        {
            if (SummaryRadioButtonIsChecked)
            {
                await PurchaseOrderCostInfoSummary.ExportExcelAsync();
            }

            if (ItemDetailRadioButtonIsChecked)
            {
                await PurchaseOrderCostInfoDetail.ExportExcelAsync();
            }
        }
    }
}
