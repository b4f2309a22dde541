/*
 * Hosts a tracking-info child view model that is received in the constructor and acts as that
 * child's IEcommerceTrackingInfoParent. Close, RaiseTrackingInfoChanged and RaiseItemsChanged are
 * the callbacks of that parent role. They close the panel, report a save to whoever opened the
 * panel, or refresh the child's Packages binding. On init, the list of ship order ids is handed to
 * the child and the child is initialized. Clearing drops the child's packages by setting them to
 * null.
 */
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Utils;
using System.Collections.Generic;

namespace OMS.ViewModels.EcommerceShippingSchedule.DetailedPanels
{
    public class ECommerceTrackingInfoDetailedPanelViewModel : DetailedPanelViewModel<List<long>>, IEcommerceTrackingInfoParent
    {
        public ECommerceTrackingInfoDetailedPanelViewModel(IValidationManager validationManager,
                ViewParams viewParams, NavigationManager navigationManager, Utils.Helpers.Messenger.Messenger messenger,
                EcommerceTrackingInfoViewModel ecommerceTrackingInfoViewModel) : base(validationManager,
                        viewParams, navigationManager, messenger)
        {
            EcommerceTrackingInfo = ecommerceTrackingInfoViewModel;
            // The parent link is made in the constructor, so it already exists before InitData
            // runs.
            EcommerceTrackingInfo.ParentViewModel = this;
        }

        // =========================================================== Bindings

        public EcommerceTrackingInfoViewModel EcommerceTrackingInfo { get; set; }

        // ============================================================= Methods

        public void Close()
        {
            ClosePanel();
        }

        /// <summary>
        /// The screen that opened the panel hears of the change through Saved.
        /// </summary>
        public void RaiseTrackingInfoChanged()
        {
            InvokeSaved();
        }

        public void RaiseItemsChanged()
        {
            // The null check means nothing happens if the public EcommerceTrackingInfo setter has
            // been used to set the child to null. Otherwise, bindings are made to re-read Packages
            // even when the same collection instance was changed in place.
            EcommerceTrackingInfo?.RaisePropertyChanged(nameof(EcommerceTrackingInfo.Packages));
        }

        // ============================================================= Events

        protected override void InitData(List<long> param)
        {
            // The ids are assigned before Initialize is called, so the child holds them when it
            // initializes.
            EcommerceTrackingInfo.ShipOrderIds = param;
            EcommerceTrackingInfo.Initialize();
        }

        protected override void ClearDataInternal()
        {
            // Unlike the package calculation panel, clearing leaves the child's Packages null
            // rather than empty.
            EcommerceTrackingInfo.Packages = null;
        }
    }
}
