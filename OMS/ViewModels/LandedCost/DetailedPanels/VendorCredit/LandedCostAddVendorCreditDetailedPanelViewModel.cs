/*
 * Hosts the vendor-credit picker list inside a detailed panel and returns the credits the user
 * ticks. The list view model is injected and initialized once, with this panel as its parent. It
 * is emptied and reset on clear and destroyed with the panel. CanSave and Save both read which
 * list rows are ticked.
 */
using MireDex.Client.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core;
using OMS.Utils;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;
using System.Linq;
using System.Threading.Tasks;
using OMS.Models.Shared.VendorCredit.LandedCost;

namespace OMS.ViewModels.LandedCost.DetailedPanels.VendorCredit
{
    public class LandedCostAddVendorCreditDetailedPanelViewModel : DetailedPanelViewModel
    {
        #region Constructors

        public LandedCostAddVendorCreditDetailedPanelViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, 
            Messenger messenger, LandedCostAddVendorCreditListViewModel landedCostAddVendorCreditListView) : base(validationManager, viewParams, navigationManager, messenger)
        {
            LandedCostAddVendorCreditListView = landedCostAddVendorCreditListView;
        }

        #endregion

        #region Commands Implementation

        #endregion

        #region Commands

        #endregion

        #region Properties Implementation

        #endregion

        #region Properties

        public LandedCostAddVendorCreditListViewModel LandedCostAddVendorCreditListView { get; private set; }
        #endregion

        #region Events

        #endregion

        #region Event Handlers

        #endregion

        #region Methods Implementation

        #endregion

        #region Methods Overrides

        protected override async Task InitData(object param)
        {
            // ClearDataInternal leaves IsInitialized unchanged, so this check keeps the list from
            // being initialized a second time when the panel is shown again.
            if (!LandedCostAddVendorCreditListView.IsInitialized)
            {
                // The parent link lets each row reach this panel and ask it to re-check its
                // commands when a tick changes.
                LandedCostAddVendorCreditListView.ParentViewModel = this;
                await LandedCostAddVendorCreditListView.Initialize();
            }
        }

        protected override void ClearDataInternal()
        {
            // Clearing is skipped for a list that was never initialized or has already been
            // destroyed.
            if (LandedCostAddVendorCreditListView != null && LandedCostAddVendorCreditListView.IsInitialized)
            {
                LandedCostAddVendorCreditListView.Items?.Clear();
                LandedCostAddVendorCreditListView.NoItems = true;
                // Runs the list's clear-filter command, so the next opening starts unfiltered.
                LandedCostAddVendorCreditListView.ClearFilterCommand?.Execute(null);
            }
        }

        protected override void DestroyInternal()
        {
            base.DestroyInternal();

            if (LandedCostAddVendorCreditListView != null)
            {
                LandedCostAddVendorCreditListView.Destroy();
                // Nulling the reference makes the other members treat the list as gone, so CanSave
                // then returns false.
                LandedCostAddVendorCreditListView = null;
            }
        }

        protected override bool CanSave()
        {
            if (LandedCostAddVendorCreditListView?.Items == null) return false;
            return LandedCostAddVendorCreditListView.Items.Count(x => x.Selected) > 0;
        }

        protected override async Task Save()
        {
            var selectedItems = LandedCostAddVendorCreditListView.Items.Where(x => x.Selected).ToList();
            // When nothing is ticked, the output parameter is not written and keeps whatever it
            // held before.
            if (selectedItems.Count > 0)
            {
                ViewParams["OutputParameter"] = 
                    selectedItems.Select(x => x.Model).ToList();
            }
            await base.Save();
        }

        #endregion

        #region IDisposable

        #endregion
    }
}
