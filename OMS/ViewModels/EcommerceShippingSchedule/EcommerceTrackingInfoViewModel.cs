/*
 * Loads the tracking packages for the ship orders in ShipOrderIds and offers per-package commands
 * to open a tracking link, cancel a shipment at the carrier, or print its label with or without a
 * packing slip. Initialization flattens the packages of every returned result into one list. It
 * also reads company settings to decide whether printing skips the packing slip by default.
 * ShipOrderIds is read both at initialization and after each cancel, so it has to be set before
 * initialization. A cancel that yields carrier messages reloads the list, records its outcome in
 * SendToPickOrderResult and asks the parent, if still present, to refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using OMS.ECommerce.Models.EcommerceShippingSchedule;
using OMS.Remote.Services.ECommerce;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.ShipOrders;
using OMS.Utils.Helpers.Messenger;
using MireDex.Client.Utils;
using OMS.Core.Providers;

namespace OMS.ViewModels.EcommerceShippingSchedule
{
    public class EcommerceTrackingInfoViewModel : EditViewModel
    {
        #region Fields

        private readonly EcommerceShippingScheduleService _ecommerceShippingScheduleService;
        private readonly ShipOrderPrintManager _shipOrderPrintManager;
        private readonly MessageDialog _messageDialog;
        private readonly CompanySettingsProvider _companySettingsProvider;

        /// <summary>
        /// The parent is held through WeakReferenceEx and read via Target, and every call on it
        /// uses ?., so a missing parent is simply skipped.
        /// </summary>
        private WeakReferenceEx<IEcommerceTrackingInfoParent> _parentViewModel;

        private IList<ECommerceSendToPickPackageDto> _packages;

        private bool _printWithoutPackingSlipByDefault;

        #endregion

        #region Constructors

        public EcommerceTrackingInfoViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            EcommerceShippingScheduleService ecommerceShippingScheduleService,
            ShipOrderPrintManager shipOrderPrintManager,
            MessageDialog messageDialog,
            CompanySettingsProvider companySettingsProvider) : base(validationManager, viewParams, navigationManager,
            messenger)
        {
            _ecommerceShippingScheduleService = ecommerceShippingScheduleService;
            _shipOrderPrintManager = shipOrderPrintManager;
            _messageDialog = messageDialog;
            _companySettingsProvider = companySettingsProvider;
        }

        #endregion

        #region Commands 

        /// <summary>
        /// Unlike the other commands this one is synchronous, with its parameter type given as the
        /// second generic argument.
        /// </summary>
        public DelegateCommand OpenLinkCommand { get => GetCommand<DelegateCommand, ECommerceSendToPickPackageDto>(() => OpenLinkCommand, OpenLink); }

        public AsyncDelegateCommand<ECommerceSendToPickPackageDto> CancelShipmentCommand 
            => GetAsyncCommand<AsyncDelegateCommand<ECommerceSendToPickPackageDto>, ECommerceSendToPickPackageDto>(
                () => CancelShipmentCommand, CancelShipment );

        public AsyncDelegateCommand<ECommerceSendToPickPackageDto> PrintLabelCommand 
            => GetAsyncCommand<AsyncDelegateCommand<ECommerceSendToPickPackageDto>, ECommerceSendToPickPackageDto>(
                () => PrintLabelCommand, param => PrintLabel(param));

        /// <summary>
        /// Shares PrintLabel with PrintLabelCommand and passes true, while PrintLabelCommand relies
        /// on the default false.
        /// </summary>
        public AsyncDelegateCommand<ECommerceSendToPickPackageDto> PrintLabelWithoutPackingSlipCommand
            => GetAsyncCommand<AsyncDelegateCommand<ECommerceSendToPickPackageDto>, ECommerceSendToPickPackageDto>(
                () => PrintLabelWithoutPackingSlipCommand, param => PrintLabel(param, true));

        #endregion

        #region Properties

        public IEcommerceTrackingInfoParent ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new(value);
        }

        public IList<ECommerceSendToPickPackageDto> Packages
        {
            get => _packages;
            set => SetProperty(() => Packages, ref _packages, value);
        }

        /// <summary>
        /// True only when settings loaded and the packing-slip setting is exactly false; null
        /// settings or an unset value leave it false.
        /// </summary>
        public bool PrintWithoutPackingSlipByDefault
        {
            get => this._printWithoutPackingSlipByDefault;
        }

        public List<long> ShipOrderIds { get; set; }

        /// <summary>
        /// The outcome of the last shipment cancelled from the tracking info.
        /// </summary>
        public SendToPickOrderResultModel SendToPickOrderResult { get; } = new SendToPickOrderResultModel();

        #endregion

        #region Initialization

        protected override async Task<bool> InitializeInternal()
        {
            var res = await base.InitializeInternal();
            var result = await _ecommerceShippingScheduleService.LoadShipOrderTrackingInfo(ShipOrderIds);
            
            // Assigns the field directly, bypassing SetProperty, so no change notification is
            // raised for Packages here.
            _packages = result.SelectMany(x => x.Packages).ToList();

            var settings = await _companySettingsProvider.Get();
            // With settings null the comparison is null == false, which is false, so the default
            // falls back to printing the slip.
            this._printWithoutPackingSlipByDefault = settings?.PrintPackingSlipWithLabelByDefault == false;
            
            return res;
        }

        #endregion

        #region Commands

        private void OpenLink(ECommerceSendToPickPackageDto model)
        {
            BrowserHelper.OpenTrackingLink(model.CarrierType, new [] { model.TrackingNumber });
        }

        private async Task<bool> CancelShipment(ECommerceSendToPickPackageDto model)
        {
            var result = await _ecommerceShippingScheduleService.CancelShipment(model.CarrierType, model.TrackingNumber, model.ShipOrderIds());

            // Success means every carrier entry carries a message; All on an empty list is true,
            // so an empty result also counts.
            var success = result != null && result.CarrierTrackingNumbers.All(x => !string.IsNullOrWhiteSpace(x.Message));

            // The refresh also runs when only some entries carry a message, and IsSuccess is then
            // still set true.
            if (success || result.CarrierTrackingNumbers.Any(x => !string.IsNullOrWhiteSpace(x.Message)))
            {
                // Reloads for the whole ShipOrderIds set, not just the orders of the cancelled
                // package, so the full list stays current.
                var result2 = await _ecommerceShippingScheduleService.LoadShipOrderTrackingInfo(ShipOrderIds);
                _packages = result2.SelectMany(x => x.Packages).ToList();
                SendToPickOrderResult.CarrierType = result.CarrierType;
                SendToPickOrderResult.IsSuccess = true;
                SendToPickOrderResult.Message = string.Join(Environment.NewLine, result.CarrierTrackingNumbers.Select(x => x.Message));
                SendToPickOrderResult.TrackingNumbers = result.CarrierTrackingNumbers.SelectMany(x => x.TrackingNumbers).ToList();

                RaiseCanExecuteChanged();
                RaiseCanExecuteChanged();
                // Needed because Packages was replaced through its field above, which raises no
                // notification of its own.
                RaisePropertyChanged(() => Packages);
                // Lets the parent refresh its own tracking and item views after the cancel.
                ParentViewModel?.RaiseTrackingInfoChanged();
                ParentViewModel?.RaiseItemsChanged();

                return true;
            }

            // Reached when no carrier entry had a message; nothing is reloaded or recorded.
            return false;
        }

        private async Task<bool> PrintLabel(ECommerceSendToPickPackageDto model, bool doNotPrintPackingSlip = false)
        {
            // Packages without a ship order id cannot be printed, so the command returns false
            // without calling the print manager.
            if (!model.ShipOrderId.HasValue)
            {
                return false;
            }

            // Prints for that single ship order, passing the package's tracking number and the
            // packing-slip choice.
            await _shipOrderPrintManager.PrintStampsLabels(null,
                new List<long> { model.ShipOrderId.Value }, null, doNotPrintPackingSlip, model.TrackingNumber);

            return true;
        }

        #endregion
    }
}
