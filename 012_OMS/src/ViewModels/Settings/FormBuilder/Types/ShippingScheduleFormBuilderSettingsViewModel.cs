#region

using System.Threading.Tasks;
using OMS.Shared.Common;
using OMS.ViewModels.Core.Settings.FormBuilder;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;
using OMS.Models.Shared.Settings.FormBuilder.Types;

#endregion

namespace OMS.ViewModels.Settings.FormBuilder.Types
{
    /// <summary>
    /// Holds one item view model per configurable field, tab, print action, filter name and export
    /// mapping of the shipping schedule form. Each setting has to be added in four places kept in
    /// step: a field/property, Initialize, SetModel and GetModel. A setting left out of GetModel is
    /// dropped on save.
    /// </summary>
    public class ShippingScheduleFormBuilderSettingsViewModel : BaseFormBuilderSettingsViewModel<ShippingScheduleFormBuilderSettingsModel>, IShippingScheduleFormBuilderSettingsViewModel
    {
        private IFormBuilderSettingsItemViewModel _displayPalletsWhenZero;
        private IFormBuilderSettingsItemViewModel _displayCasesWhenZero;
        private IFormBuilderSettingsItemViewModel _displayCases;
        private IFormBuilderSettingsItemViewModel _carrier;
        private IFormBuilderSettingsItemViewModel _picker;
        private IFormBuilderSettingsItemViewModel _allTab;
        private IFormBuilderSettingsItemViewModel _holdTab;
        private IFormBuilderSettingsItemViewModel _unscheduledTab;
        private IFormBuilderSettingsItemViewModel _scheduledTab;
        private IFormBuilderSettingsItemViewModel _inTransitTab;
        private IFormBuilderSettingsItemViewModel _shippedTab;
        private IFormBuilderSettingsItemViewModel _closedTab;
        private IFormBuilderSettingsItemViewModel _attentionTab;
        private IFormBuilderSettingsItemViewModel _printPackingSlip;
        private IFormBuilderSettingsItemViewModel _printPackingSlipByOrderQty;
        private IFormBuilderSettingsItemViewModel _printInvoice;
        private IFormBuilderSettingsItemViewModel _printInvoiceAndPackingSlipByQty;
        private IFormBuilderSettingsItemViewModel _printPackingSlipForVendorPickup;
        private IFormBuilderSettingsItemViewModel _printBillOfLading;
        private IFormBuilderSettingsItemViewModel _printExternalPackingSlip;
        private IFormBuilderSettingsItemViewModel _printPallet;
        private IFormBuilderSettingsItemViewModel _printListGroupedByZone;
        private IFormBuilderSettingsItemViewModel _awaitingVerificationFilterName;
        private IFormBuilderSettingsItemViewModel _inCheckingFilterName;
        private IFormBuilderSettingsItemViewModel _verifiedFilterName;
        private IFormBuilderSettingsItemViewModel _exportTo3Pl;
        private IFormBuilderSettingsItemViewModel _threePlOrderType;
        private IFormBuilderSettingsItemViewModel _threePlOrderNumber;
        private IFormBuilderSettingsItemViewModel _threePlShipOrderNumber;
        private IFormBuilderSettingsItemViewModel _threePlCustomer;
        private IFormBuilderSettingsItemViewModel _threePlDestinationWarehouse;
        private IFormBuilderSettingsItemViewModel _threePlItemNumber;
        private IFormBuilderSettingsItemViewModel _threePlItemDescription;
        private IFormBuilderSettingsItemViewModel _threePlQuantity;
        private IFormBuilderSettingsItemViewModel _threePlOrderNotes;
        private IFormBuilderSettingsItemViewModel _threePlShipToName;
        private IFormBuilderSettingsItemViewModel _threePlAddress1;
        private IFormBuilderSettingsItemViewModel _threePlAddress2;
        private IFormBuilderSettingsItemViewModel _threePlCity;
        private IFormBuilderSettingsItemViewModel _threePlState;
        private IFormBuilderSettingsItemViewModel _threePlZip;
        private IFormBuilderSettingsItemViewModel _threePlCountry;
        private IFormBuilderSettingsItemViewModel _threePlPhone;
        private IFormBuilderSettingsItemViewModel _threePlPhone2;
        /// <summary>
        /// Stored through WeakReferenceEx rather than a plain reference, so this child does not
        /// hold the parent settings view model by itself.
        /// </summary>
        private WeakReferenceEx<IFormBuilderSettingsViewModel> _parentViewModel;

        /// <summary>
        /// Returns null when no parent has been assigned. The null-conditional covers the unset
        /// field.
        /// </summary>
        public IFormBuilderSettingsViewModel ParentViewModel
        {
            // Can also be null if the wrapped target is no longer available, so callers must check
            // before use.
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<IFormBuilderSettingsViewModel>(value);
        }
        public IFormBuilderSettingsItemViewModel DisplayPalletsWhenZero => _displayPalletsWhenZero;
        public IFormBuilderSettingsItemViewModel DisplayCasesWhenZero => _displayCasesWhenZero;
        public IFormBuilderSettingsItemViewModel DisplayCases => _displayCases;
        public IFormBuilderSettingsItemViewModel Carrier => _carrier;
        public IFormBuilderSettingsItemViewModel AllTab => _allTab;
        public IFormBuilderSettingsItemViewModel HoldTab => _holdTab;
        public IFormBuilderSettingsItemViewModel UnscheduledTab => _unscheduledTab;
        public IFormBuilderSettingsItemViewModel ScheduledTab => _scheduledTab;
        public IFormBuilderSettingsItemViewModel InTransitTab => _inTransitTab;
        public IFormBuilderSettingsItemViewModel ShippedTab => _shippedTab;
        public IFormBuilderSettingsItemViewModel ClosedTab => _closedTab;
        public IFormBuilderSettingsItemViewModel AttentionTab => _attentionTab;
        public IFormBuilderSettingsItemViewModel Picker => _picker;
        public IFormBuilderSettingsItemViewModel PrintPackingSlip => _printPackingSlip;
        public IFormBuilderSettingsItemViewModel PrintPackingSlipByOrderQty => _printPackingSlipByOrderQty;
        public IFormBuilderSettingsItemViewModel PrintInvoice => _printInvoice;
        public IFormBuilderSettingsItemViewModel PrintInvoiceAndPackingSlipByQty => _printInvoiceAndPackingSlipByQty;
        public IFormBuilderSettingsItemViewModel PrintPackingSlipForVendorPickup => _printPackingSlipForVendorPickup;
        public IFormBuilderSettingsItemViewModel PrintBillOfLading => _printBillOfLading;
        public IFormBuilderSettingsItemViewModel PrintExternalPackingSlip => _printExternalPackingSlip;
        /// <summary>
        /// Unlike its neighbours this is an auto-property with no backing field. Initialize,
        /// SetModel and GetModel never touch it, so it is not loaded or saved with the model.
        /// </summary>
        public IFormBuilderSettingsItemViewModel PrintPalletLabel { get; set; }
        public IFormBuilderSettingsItemViewModel PrintPallet => _printPallet;
        public IFormBuilderSettingsItemViewModel PrintListGroupedByZone => _printListGroupedByZone;
        public IFormBuilderSettingsItemViewModel AwaitingVerificationFilterName => _awaitingVerificationFilterName;
        public IFormBuilderSettingsItemViewModel InCheckingFilterName => _inCheckingFilterName;
        public IFormBuilderSettingsItemViewModel VerifiedFilterName => _verifiedFilterName;
        public IFormBuilderSettingsItemViewModel ExportTo3Pl => _exportTo3Pl;
        public IFormBuilderSettingsItemViewModel ThreePlOrderType => _threePlOrderType;
        public IFormBuilderSettingsItemViewModel ThreePlOrderNumber => _threePlOrderNumber;
        public IFormBuilderSettingsItemViewModel ThreePlShipOrderNumber => _threePlShipOrderNumber;
        public IFormBuilderSettingsItemViewModel ThreePlCustomer => _threePlCustomer;
        public IFormBuilderSettingsItemViewModel ThreePlDestinationWarehouse => _threePlDestinationWarehouse;
        public IFormBuilderSettingsItemViewModel ThreePlItemNumber => _threePlItemNumber;
        public IFormBuilderSettingsItemViewModel ThreePlItemDescription => _threePlItemDescription;
        public IFormBuilderSettingsItemViewModel ThreePlQuantity => _threePlQuantity;
        public IFormBuilderSettingsItemViewModel ThreePlOrderNotes => _threePlOrderNotes;
        public IFormBuilderSettingsItemViewModel ThreePlShipToName => _threePlShipToName;
        public IFormBuilderSettingsItemViewModel ThreePlAddress1 => _threePlAddress1;
        public IFormBuilderSettingsItemViewModel ThreePlAddress2 => _threePlAddress2;
        public IFormBuilderSettingsItemViewModel ThreePlCity => _threePlCity;
        public IFormBuilderSettingsItemViewModel ThreePlState => _threePlState;
        public IFormBuilderSettingsItemViewModel ThreePlZip => _threePlZip;
        public IFormBuilderSettingsItemViewModel ThreePlCountry => _threePlCountry;
        public IFormBuilderSettingsItemViewModel ThreePlPhone => _threePlPhone;
        public IFormBuilderSettingsItemViewModel ThreePlPhone2 => _threePlPhone2;

        /// <summary>
        /// Must finish before SetModel or GetModel is called. Both dereference every item without
        /// null checks and would throw on an item not yet created.
        /// </summary>
        public override async Task Initialize()
        {
            // Items are created one at a time, each awaited before the next, so a failure part-way
            // leaves the later items null. The order here matches SetModel and GetModel to make
            // gaps easy to spot.
            DisplayPalletsWhenZero = await CreateViewModel();
            DisplayCasesWhenZero = await CreateViewModel();
            DisplayCases =  await CreateViewModel();
            Carrier = await CreateViewModel();
            Picker = await CreateViewModel();
            AllTab = await CreateViewModel();
            HoldTab = await CreateViewModel();
            UnscheduledTab =  await CreateViewModel();
            ScheduledTab =  await CreateViewModel();
            InTransitTab = await CreateViewModel();
            ShippedTab =  await CreateViewModel();
            ClosedTab =  await CreateViewModel();
            AttentionTab = await CreateViewModel();
            PrintPackingSlip = await CreateViewModel();
            PrintPackingSlipByOrderQty = await CreateViewModel();
            PrintInvoice = await CreateViewModel();
            PrintInvoiceAndPackingSlipByQty = await CreateViewModel();
            PrintPackingSlipForVendorPickup = await CreateViewModel();
            PrintBillOfLading = await CreateViewModel();
            PrintExternalPackingSlip = await CreateViewModel();
            PrintPallet =  await CreateViewModel();
            PrintListGroupedByZone = await CreateViewModel();
            AwaitingVerificationFilterName = await CreateViewModel();
            InCheckingFilterName = await CreateViewModel();
            VerifiedFilterName = await CreateViewModel();
            // The ExportTo3Pl item and the ThreePl* items that follow map fields for export to the
            // third-party logistics provider.
            ExportTo3Pl = await CreateViewModel();
            ThreePlOrderType = await CreateViewModel();
            ThreePlOrderNumber = await CreateViewModel();
            ThreePlShipOrderNumber = await CreateViewModel();
            ThreePlCustomer = await CreateViewModel();
            ThreePlDestinationWarehouse = await CreateViewModel();
            ThreePlItemNumber = await CreateViewModel();
            ThreePlItemDescription = await CreateViewModel();
            ThreePlQuantity = await CreateViewModel();
            ThreePlOrderNotes = await CreateViewModel();
            ThreePlShipToName = await CreateViewModel();
            ThreePlAddress1 = await CreateViewModel();
            ThreePlAddress2 = await CreateViewModel();
            ThreePlCity = await CreateViewModel();
            ThreePlState = await CreateViewModel();
            ThreePlZip = await CreateViewModel();
            ThreePlCountry = await CreateViewModel();
            ThreePlPhone = await CreateViewModel();
            ThreePlPhone2 = await CreateViewModel();
        }

        /// <summary>
        /// The base model is applied first, then each item receives its own part of the model. A
        /// null model throws on the first member access after the base call.
        /// </summary>
        public override void SetModel(ShippingScheduleFormBuilderSettingsModel model)
        {
            base.SetModel(model);

            // Each assignment passes the model's member to the matching item. A null member is
            // handed to the item as is.
            DisplayPalletsWhenZero.Model = model.DisplayPalletsWhenZero;
            DisplayCasesWhenZero.Model = model.DisplayCasesWhenZero;
            DisplayCases.Model = model.DisplayCases;
            Carrier.Model = model.Carrier;
            Picker.Model = model.Picker;
            AllTab.Model = model.AllTab;
            HoldTab.Model = model.HoldTab;
            UnscheduledTab.Model = model.UnscheduledTab;
            ScheduledTab.Model = model.ScheduledTab;
            InTransitTab.Model = model.InTransitTab;
            ShippedTab.Model = model.ShippedTab;
            ClosedTab.Model = model.ClosedTab;
            AttentionTab.Model = model.AttentionTab;
            PrintPackingSlip.Model = model.PrintPackingSlip;
            PrintPackingSlipByOrderQty.Model = model.PrintPackingSlipByOrderQty;
            PrintInvoice.Model = model.PrintInvoice;
            PrintInvoiceAndPackingSlipByQty.Model = model.PrintInvoiceAndPackingSlipByQty;
            PrintPackingSlipForVendorPickup.Model = model.PrintPackingSlipForVendorPickup;
            PrintBillOfLading.Model = model.PrintBillOfLading;
            PrintExternalPackingSlip.Model = model.PrintExternalPackingSlip;
            PrintPallet.Model = model.PrintPallet;
            PrintListGroupedByZone.Model = model.PrintListGroupedByZone;
            AwaitingVerificationFilterName.Model = model.AwaitingVerificationFilterName;
            InCheckingFilterName.Model = model.InCheckingFilterName;
            VerifiedFilterName.Model = model.VerifiedFilterName;
            ExportTo3Pl.Model = model.ExportTo3Pl;
            ThreePlOrderType.Model = model.ThreePlOrderType;
            ThreePlOrderNumber.Model = model.ThreePlOrderNumber;
            ThreePlShipOrderNumber.Model = model.ThreePlShipOrderNumber;
            ThreePlCustomer.Model = model.ThreePlCustomer;
            ThreePlDestinationWarehouse.Model = model.ThreePlDestinationWarehouse;
            ThreePlItemNumber.Model = model.ThreePlItemNumber;
            ThreePlItemDescription.Model = model.ThreePlItemDescription;
            ThreePlQuantity.Model = model.ThreePlQuantity;
            ThreePlOrderNotes.Model = model.ThreePlOrderNotes;
            ThreePlShipToName.Model = model.ThreePlShipToName;
            ThreePlAddress1.Model = model.ThreePlAddress1;
            ThreePlAddress2.Model = model.ThreePlAddress2;
            ThreePlCity.Model = model.ThreePlCity;
            ThreePlState.Model = model.ThreePlState;
            ThreePlZip.Model = model.ThreePlZip;
            ThreePlCountry.Model = model.ThreePlCountry;
            ThreePlPhone.Model = model.ThreePlPhone;
            ThreePlPhone2.Model = model.ThreePlPhone2;
        }

        /// <summary>
        /// Builds a fresh model from the current item state instead of returning the instance given
        /// to SetModel. Settings the model holds but this class does not map come back at their
        /// defaults.
        /// </summary>
        public override ShippingScheduleFormBuilderSettingsModel GetModel()
        {
            // No null-conditional here, so every item must exist. This differs from the work order
            // form, which tolerates missing items.
            return new ShippingScheduleFormBuilderSettingsModel
            {
                DisplayPalletsWhenZero = DisplayPalletsWhenZero.Model,
                DisplayCasesWhenZero = DisplayCasesWhenZero.Model,
                DisplayCases = DisplayCases.Model,
                Carrier = Carrier.Model,
                Picker = Picker.Model,
                AllTab = AllTab.Model,
                HoldTab = HoldTab.Model,
                UnscheduledTab = UnscheduledTab.Model,
                ScheduledTab = ScheduledTab.Model,
                InTransitTab = InTransitTab.Model,
                ShippedTab = ShippedTab.Model,
                ClosedTab = ClosedTab.Model,
                AttentionTab = AttentionTab.Model,
                PrintPackingSlip = PrintPackingSlip.Model,
                PrintPackingSlipByOrderQty = PrintPackingSlipByOrderQty.Model,
                PrintInvoice = PrintInvoice.Model,
                PrintInvoiceAndPackingSlipByQty = PrintInvoiceAndPackingSlipByQty.Model,
                PrintPackingSlipForVendorPickup = PrintPackingSlipForVendorPickup.Model,
                PrintBillOfLading = PrintBillOfLading.Model,
                PrintExternalPackingSlip = PrintExternalPackingSlip.Model,
                PrintPallet = PrintPallet.Model,
                PrintListGroupedByZone = PrintListGroupedByZone.Model,
                AwaitingVerificationFilterName = AwaitingVerificationFilterName.Model,
                InCheckingFilterName = InCheckingFilterName.Model,
                VerifiedFilterName = VerifiedFilterName.Model,
                ExportTo3Pl = ExportTo3Pl.Model,
                ThreePlOrderType = ThreePlOrderType.Model,
                ThreePlOrderNumber = ThreePlOrderNumber.Model,
                ThreePlShipOrderNumber = ThreePlShipOrderNumber.Model,
                ThreePlCustomer = ThreePlCustomer.Model,
                ThreePlDestinationWarehouse = ThreePlDestinationWarehouse.Model,
                ThreePlItemNumber = ThreePlItemNumber.Model,
                ThreePlItemDescription = ThreePlItemDescription.Model,
                ThreePlQuantity = ThreePlQuantity.Model,
                ThreePlOrderNotes = ThreePlOrderNotes.Model,
                ThreePlShipToName = ThreePlShipToName.Model,
                ThreePlAddress1 = ThreePlAddress1.Model,
                ThreePlAddress2 = ThreePlAddress2.Model,
                ThreePlCity = ThreePlCity.Model,
                ThreePlState = ThreePlState.Model,
                ThreePlZip = ThreePlZip.Model,
                ThreePlCountry = ThreePlCountry.Model,
                ThreePlPhone = ThreePlPhone.Model,
                ThreePlPhone2 = ThreePlPhone2.Model
            };
        }
    }
}
