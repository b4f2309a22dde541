/*
 * Hosts the profit-and-loss tab of a bill, which is made of a summary list and two popup panels:
 * per-item details and vendor returns. The bill id and number are forwarded to the summary and the
 * detailed panel. Data loads lazily. ActivateAsync searches the summary only once until Invalidate
 * clears the loaded flag. A refresh reloads at once. Color selectors are fetched once and shared
 * with the detailed panel. The two open commands close the other panel first, so at most one popup
 * shows at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Bill.ProfitAndLoss;
using OMS.Models.Shared.Dictionaries;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Bill.Edit.ProfitAndLoss.DetailedPanel;
using OMS.ViewModels.Bill.Edit.ProfitAndLoss.Summary;
using OMS.ViewModels.Bill.Edit.ProfitAndLoss.VendorReturns;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.Bill.Edit.ProfitAndLoss
{
    public class BillProfitAndLossViewModel : BaseViewModel
    {
        private readonly ColorSelectorService _colorSelectorService;
        private readonly LoggerFactory _loggerFactory;
        private long _billId;
        /// <summary>
        /// Set after a summary search completes and cleared by Invalidate, so the next activation
        /// searches again.
        /// </summary>
        private bool _summaryLoaded;
        private string _billNumber;

        public BillProfitAndLossViewModel(NavigationManager navigationManager, Messenger messenger,
                                          ViewParams viewParams, BillProfitAndLossSummaryViewModel summary,
                                          BillProfitAndLossDetailedPanelViewModel detailedPanel,
                                          BillVendorReturnDetailedPanelViewModel vendorReturnPanel, ColorSelectorService colorSelectorService,
                                          LoggerFactory loggerFactory)
            : base(navigationManager, messenger, viewParams)
        {
            Summary = summary;
            DetailedPanel = detailedPanel;
            VendorReturnPanel = vendorReturnPanel;
            _colorSelectorService = colorSelectorService;
            _loggerFactory = loggerFactory;
        }

        /// <summary>
        /// The command receives the clicked summary row. A null row, or a row without a model, is
        /// ignored.
        /// </summary>
        public DelegateCommand OpenItemDetailsCommand => GetCommand<DelegateCommand, BillProfitAndLossSummaryItemViewModel>(() =>
             OpenItemDetailsCommand,
            OpenItemDetails);

        public DelegateCommand OpenVendorReturnsCommand => GetCommand<DelegateCommand, BillProfitAndLossSummaryItemViewModel>(() =>
             OpenVendorReturnsCommand,
            OpenVendorReturns);

        public IList<ColorSelectorDto> ColorSelectors { get; set; }

        public BillProfitAndLossSummaryViewModel Summary { get; }

        public BillProfitAndLossDetailedPanelViewModel DetailedPanel { get; }

        public BillVendorReturnDetailedPanelViewModel VendorReturnPanel { get; }

        /// <summary>
        /// Setting the id pushes it into Summary and DetailedPanel. VendorReturnPanel is not given
        /// it here.
        /// </summary>
        public long BillId
        {
            get => _billId;
            set
            {
                _billId = value;
                Summary.BillId = value;
                DetailedPanel.BillId = value;
            }
        }

        public string BillNumber
        {
            get => _billNumber;
            set
            {
                _billNumber = value;
                Summary.BillNumber = value;
                DetailedPanel.BillNumber = value;
            }
        }

        /// <summary>
        /// Only the child view models are initialized here. No data is searched until ActivateAsync
        /// or a refresh.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            await Summary.Initialize();
            await DetailedPanel.Initialize();
            await VendorReturnPanel.Initialize();

            return true;
        }

        /// <summary>
        /// The loaded flag is set only after Search returns. If Search throws, the flag stays false
        /// and the next activation retries.
        /// </summary>
        public async Task ActivateAsync()
        {
            if (_summaryLoaded)
            {
                return;
            }

            await Summary.Search(true);
            _summaryLoaded = true;

            await LoadColorSelectorsAsync();
        }

        protected override void DestroyInternal()
        {
            Summary?.Destroy();
            DetailedPanel?.Destroy();
            VendorReturnPanel?.Destroy();
            base.DestroyInternal();
        }

        /// <summary>
        /// Marks the data stale and closes both popups without reloading. InvalidateAsync reloads
        /// at once when the tab is visible.
        /// </summary>
        public void Invalidate()
        {
            _summaryLoaded = false;
            DetailedPanel.OnClosePopup();
            VendorReturnPanel.OnClosePopup();
        }

        public async Task InvalidateAsync(bool isCurrentTab)
        {
            Invalidate();

            // When the tab is not current, the reload waits for its next ActivateAsync.
            if (isCurrentTab)
            {
                await ActivateAsync();
            }
        }

        protected override async Task RefreshDataInternal(bool externalRefresh = false)
        {
            // A refresh reloads immediately and counts as loaded once the search completes, so a
            // later ActivateAsync does not search a second time.
            await Summary.Search(true);
            _summaryLoaded = true;
            await LoadColorSelectorsAsync();
            DetailedPanel.OnClosePopup();
            VendorReturnPanel.OnClosePopup();
        }

        /// <summary>
        /// The list is cached for the lifetime of this view model, and invalidation does not clear
        /// it. On failure the error is logged, ColorSelectors stays null, and the next call tries
        /// the fetch again.
        /// </summary>
        private async Task LoadColorSelectorsAsync()
        {
            if (ColorSelectors != null)
            {
                return;
            }

            try
            {
                ColorSelectors = await _colorSelectorService.GetAll();
                RaisePropertyChanged(() => ColorSelectors);
                // DetailedPanel receives the same list instance, after the change notification has
                // been raised.
                DetailedPanel.ColorSelectors = ColorSelectors;
            }
            catch (Exception e)
            {
                _loggerFactory.Logger.Error(e);
            }
        }

        private void OpenItemDetails(BillProfitAndLossSummaryItemViewModel row)
        {
            var model = row?.Model;

            if (model == null)
            {
                return;
            }

            // The vendor-return popup is closed first, so only one detail popup is open at a time.
            VendorReturnPanel.OnClosePopup();

            DetailedPanel.Show(model);
        }

        private void OpenVendorReturns(BillProfitAndLossSummaryItemViewModel row)
        {
            var model = row?.Model;

            // Rows with neither a returned quantity nor a returned amount have nothing to show.
            // For example, quantity 0 with amount 0 is skipped, while quantity 0 with amount 5
            // still opens the panel.
            if (model == null || (model.VendorReturnQty == 0m && model.VendorReturnAmount == 0m))
            {
                return;
            }

            DetailedPanel.OnClosePopup();

            VendorReturnPanel.Show(model);
        }
    }
}
