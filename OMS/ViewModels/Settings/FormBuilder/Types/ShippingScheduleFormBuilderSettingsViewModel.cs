/*
 * Keeps the shipping schedule form's settings as separately created item view models, one per
 * setting, and moves data between them and a ShippingScheduleFormBuilderSettingsModel. Initialize
 * awaits the inherited CreateViewModel once per mapped setting and stores each result in its
 * backing field. SetModel lets the base class apply the whole model and then hands each model
 * member to its matching item. GetModel reads every item's Model back into a new model object. The
 * item fields are the state all three methods share, so Initialize must run first, then SetModel
 * or GetModel; the parent view model is held only through a weak wrapper.
 */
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
        /// <summary>
        /// Each backing field stays null until Initialize assigns it, and the properties below add
        /// no logic, so going through the field or the property has the same effect.
        /// </summary>
        private IFormBuilderSettingsItemViewModel _displayPalletsWhenZero;
        /// <summary>
        /// The display option items come first in Initialize, SetModel and GetModel alike, and keep
        /// that order through all three.
        /// </summary>
        private IFormBuilderSettingsItemViewModel _displayCasesWhenZero;
        private IFormBuilderSettingsItemViewModel _displayCases;
        private IFormBuilderSettingsItemViewModel _carrier;
        private IFormBuilderSettingsItemViewModel _picker;
        /// <summary>
        /// The tab fields are declared after _picker, but the Picker property is declared after the
        /// tab properties; declaration order has no effect, and only the order in Initialize
        /// decides when each item is created.
        /// </summary>
        private IFormBuilderSettingsItemViewModel _allTab;
        private IFormBuilderSettingsItemViewModel _holdTab;
        private IFormBuilderSettingsItemViewModel _unscheduledTab;
        private IFormBuilderSettingsItemViewModel _scheduledTab;
        private IFormBuilderSettingsItemViewModel _inTransitTab;
        private IFormBuilderSettingsItemViewModel _shippedTab;
        private IFormBuilderSettingsItemViewModel _closedTab;
        private IFormBuilderSettingsItemViewModel _attentionTab;
        /// <summary>
        /// Print action items; SetModel and GetModel each match them to a model member of the same
        /// name.
        /// </summary>
        private IFormBuilderSettingsItemViewModel _printPackingSlip;
        private IFormBuilderSettingsItemViewModel _printPackingSlipByOrderQty;
        private IFormBuilderSettingsItemViewModel _printInvoice;
        private IFormBuilderSettingsItemViewModel _printInvoiceAndPackingSlipByQty;
        private IFormBuilderSettingsItemViewModel _printPackingSlipForVendorPickup;
        private IFormBuilderSettingsItemViewModel _printBillOfLading;
        private IFormBuilderSettingsItemViewModel _printExternalPackingSlip;
        private IFormBuilderSettingsItemViewModel _printPallet;
        private IFormBuilderSettingsItemViewModel _printListGroupedByZone;
        /// <summary>
        /// Filter name items go through the same item Model property as the display flags and tabs,
        /// so this class does no separate handling for them.
        /// </summary>
        private IFormBuilderSettingsItemViewModel _awaitingVerificationFilterName;
        private IFormBuilderSettingsItemViewModel _inCheckingFilterName;
        private IFormBuilderSettingsItemViewModel _verifiedFilterName;
        /// <summary>
        /// Export item followed by the mapping items; this class does not tie the mapping items to
        /// ExportTo3Pl, so each is loaded and saved on its own.
        /// </summary>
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
        /// <summary>
        /// Ship-to and address mapping items; each is an independent item with no link to the
        /// others in this class.
        /// </summary>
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
            // Each assignment builds a new wrapper around the value and replaces any earlier one,
            // and the getter reads that wrapper's Target, so it returns whatever the wrapper still
            // exposes.
            set => _parentViewModel = new WeakReferenceEx<IFormBuilderSettingsViewModel>(value);
        }
        /// <summary>
        /// These properties raise no change notification in this class. An item replaced after
        /// SetModel has not received its model member from this class unless SetModel runs again,
        /// and GetModel then reads whatever the new item holds.
        /// </summary>
        public IFormBuilderSettingsItemViewModel DisplayPalletsWhenZero { get => _displayPalletsWhenZero; set => _displayPalletsWhenZero = value; }
        public IFormBuilderSettingsItemViewModel DisplayCasesWhenZero { get => _displayCasesWhenZero; set => _displayCasesWhenZero = value; }
        public IFormBuilderSettingsItemViewModel DisplayCases { get => _displayCases; set => _displayCases = value; }
        public IFormBuilderSettingsItemViewModel Carrier { get => _carrier; set => _carrier = value; }
        public IFormBuilderSettingsItemViewModel AllTab { get => _allTab; set => _allTab = value; }
        public IFormBuilderSettingsItemViewModel HoldTab { get => _holdTab; set => _holdTab = value; }
        public IFormBuilderSettingsItemViewModel UnscheduledTab { get => _unscheduledTab; set => _unscheduledTab = value; }
        public IFormBuilderSettingsItemViewModel ScheduledTab { get => _scheduledTab; set => _scheduledTab = value; }
        public IFormBuilderSettingsItemViewModel InTransitTab { get => _inTransitTab; set => _inTransitTab = value; }
        public IFormBuilderSettingsItemViewModel ShippedTab { get => _shippedTab; set => _shippedTab = value; }
        public IFormBuilderSettingsItemViewModel ClosedTab { get => _closedTab; set => _closedTab = value; }
        public IFormBuilderSettingsItemViewModel AttentionTab { get => _attentionTab; set => _attentionTab = value; }
        public IFormBuilderSettingsItemViewModel Picker { get => _picker; set => _picker = value; }
        public IFormBuilderSettingsItemViewModel PrintPackingSlip { get => _printPackingSlip; set => _printPackingSlip = value; }
        public IFormBuilderSettingsItemViewModel PrintPackingSlipByOrderQty { get => _printPackingSlipByOrderQty; set => _printPackingSlipByOrderQty = value; }
        public IFormBuilderSettingsItemViewModel PrintInvoice { get => _printInvoice; set => _printInvoice = value; }
        public IFormBuilderSettingsItemViewModel PrintInvoiceAndPackingSlipByQty { get => _printInvoiceAndPackingSlipByQty; set => _printInvoiceAndPackingSlipByQty = value; }
        public IFormBuilderSettingsItemViewModel PrintPackingSlipForVendorPickup { get => _printPackingSlipForVendorPickup; set => _printPackingSlipForVendorPickup = value; }
        public IFormBuilderSettingsItemViewModel PrintBillOfLading { get => _printBillOfLading; set => _printBillOfLading = value; }
        public IFormBuilderSettingsItemViewModel PrintExternalPackingSlip { get => _printExternalPackingSlip; set => _printExternalPackingSlip = value; }
        /// <summary>
        /// Unlike its neighbours this is an auto-property with no backing field. Initialize,
        /// SetModel and GetModel never touch it, so it is not loaded or saved with the model.
        /// </summary>
        public IFormBuilderSettingsItemViewModel PrintPalletLabel { get; set; }
        public IFormBuilderSettingsItemViewModel PrintPallet { get => _printPallet; set => _printPallet = value; }
        public IFormBuilderSettingsItemViewModel PrintListGroupedByZone { get => _printListGroupedByZone; set => _printListGroupedByZone = value; }
        /// <summary>
        /// Like every item property, these return null if read before Initialize has assigned them.
        /// </summary>
        public IFormBuilderSettingsItemViewModel AwaitingVerificationFilterName { get => _awaitingVerificationFilterName; set => _awaitingVerificationFilterName = value; }
        public IFormBuilderSettingsItemViewModel InCheckingFilterName { get => _inCheckingFilterName; set => _inCheckingFilterName = value; }
        public IFormBuilderSettingsItemViewModel VerifiedFilterName { get => _verifiedFilterName; set => _verifiedFilterName = value; }
        public IFormBuilderSettingsItemViewModel ExportTo3Pl { get => _exportTo3Pl; set => _exportTo3Pl = value; }
        /// <summary>
        /// GetModel reads each mapping property without a null check, so a caller must not set any
        /// of them to null before saving.
        /// </summary>
        public IFormBuilderSettingsItemViewModel ThreePlOrderType { get => _threePlOrderType; set => _threePlOrderType = value; }
        public IFormBuilderSettingsItemViewModel ThreePlOrderNumber { get => _threePlOrderNumber; set => _threePlOrderNumber = value; }
        public IFormBuilderSettingsItemViewModel ThreePlShipOrderNumber { get => _threePlShipOrderNumber; set => _threePlShipOrderNumber = value; }
        public IFormBuilderSettingsItemViewModel ThreePlCustomer { get => _threePlCustomer; set => _threePlCustomer = value; }
        public IFormBuilderSettingsItemViewModel ThreePlDestinationWarehouse { get => _threePlDestinationWarehouse; set => _threePlDestinationWarehouse = value; }
        public IFormBuilderSettingsItemViewModel ThreePlItemNumber { get => _threePlItemNumber; set => _threePlItemNumber = value; }
        public IFormBuilderSettingsItemViewModel ThreePlItemDescription { get => _threePlItemDescription; set => _threePlItemDescription = value; }
        public IFormBuilderSettingsItemViewModel ThreePlQuantity { get => _threePlQuantity; set => _threePlQuantity = value; }
        public IFormBuilderSettingsItemViewModel ThreePlOrderNotes { get => _threePlOrderNotes; set => _threePlOrderNotes = value; }
        public IFormBuilderSettingsItemViewModel ThreePlShipToName { get => _threePlShipToName; set => _threePlShipToName = value; }
        public IFormBuilderSettingsItemViewModel ThreePlAddress1 { get => _threePlAddress1; set => _threePlAddress1 = value; }
        public IFormBuilderSettingsItemViewModel ThreePlAddress2 { get => _threePlAddress2; set => _threePlAddress2 = value; }
        public IFormBuilderSettingsItemViewModel ThreePlCity { get => _threePlCity; set => _threePlCity = value; }
        public IFormBuilderSettingsItemViewModel ThreePlState { get => _threePlState; set => _threePlState = value; }
        public IFormBuilderSettingsItemViewModel ThreePlZip { get => _threePlZip; set => _threePlZip = value; }
        public IFormBuilderSettingsItemViewModel ThreePlCountry { get => _threePlCountry; set => _threePlCountry = value; }
        public IFormBuilderSettingsItemViewModel ThreePlPhone { get => _threePlPhone; set => _threePlPhone = value; }
        public IFormBuilderSettingsItemViewModel ThreePlPhone2 { get => _threePlPhone2; set => _threePlPhone2 = value; }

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
            // Picker is created fifth, right after Carrier, which matches its place in SetModel
            // and GetModel even though its property is declared later.
            Picker = await CreateViewModel();
            AllTab = await CreateViewModel();
            HoldTab = await CreateViewModel();
            UnscheduledTab =  await CreateViewModel();
            ScheduledTab =  await CreateViewModel();
            InTransitTab = await CreateViewModel();
            ShippedTab =  await CreateViewModel();
            ClosedTab =  await CreateViewModel();
            AttentionTab = await CreateViewModel();
            // The print action items start here; PrintPalletLabel has no line in this run, so it
            // stays null unless something outside this class sets it.
            PrintPackingSlip = await CreateViewModel();
            PrintPackingSlipByOrderQty = await CreateViewModel();
            PrintInvoice = await CreateViewModel();
            PrintInvoiceAndPackingSlipByQty = await CreateViewModel();
            PrintPackingSlipForVendorPickup = await CreateViewModel();
            PrintBillOfLading = await CreateViewModel();
            PrintExternalPackingSlip = await CreateViewModel();
            PrintPallet =  await CreateViewModel();
            PrintListGroupedByZone = await CreateViewModel();
            // The filter name items are created after all print items and before the export group,
            // in the same order their members appear in SetModel and GetModel.
            AwaitingVerificationFilterName = await CreateViewModel();
            InCheckingFilterName = await CreateViewModel();
            VerifiedFilterName = await CreateViewModel();
            // The ExportTo3Pl item and the ThreePl* items that follow map fields for export to the
            // third-party logistics provider.
            ExportTo3Pl = await CreateViewModel();
            // The mapping items run from the order fields through the ship-to address to the two
            // phone items, in the same sequence SetModel assigns them.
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
            // The Task returned by Initialize completes only after this last await. Only then do
            // SetModel and GetModel find every item in place, so callers must await Initialize
            // before calling either.
            ThreePlPhone2 = await CreateViewModel();
        }

        /// <summary>
        /// The base model is applied first, then each item receives its own part of the model. A
        /// null model throws on the first member access after the base call.
        /// </summary>
        public override void SetModel(ShippingScheduleFormBuilderSettingsModel model)
        {
            // Because the base call comes first, an item that Initialize never created throws only
            // after the base has applied the model, which leaves this view model partly updated.
            base.SetModel(model);

            // Each assignment passes the model's member to the matching item. A null member is
            // handed to the item as is.
            DisplayPalletsWhenZero.Model = model.DisplayPalletsWhenZero;
            // Items are filled in the order Initialize created them. If creation stopped at item
            // k, items k onward are null, so the first line to throw here is the one for k.
            DisplayCasesWhenZero.Model = model.DisplayCasesWhenZero;
            DisplayCases.Model = model.DisplayCases;
            Carrier.Model = model.Carrier;
            Picker.Model = model.Picker;
            // Tab items receive their members in the order they were created, from AllTab to
            // AttentionTab.
            AllTab.Model = model.AllTab;
            HoldTab.Model = model.HoldTab;
            UnscheduledTab.Model = model.UnscheduledTab;
            ScheduledTab.Model = model.ScheduledTab;
            InTransitTab.Model = model.InTransitTab;
            ShippedTab.Model = model.ShippedTab;
            ClosedTab.Model = model.ClosedTab;
            AttentionTab.Model = model.AttentionTab;
            // The pattern continues unchanged from here. For example, PrintPackingSlip.Model
            // receives model.PrintPackingSlip, and GetModel later puts PrintPackingSlip.Model back
            // under the same member name.
            PrintPackingSlip.Model = model.PrintPackingSlip;
            PrintPackingSlipByOrderQty.Model = model.PrintPackingSlipByOrderQty;
            PrintInvoice.Model = model.PrintInvoice;
            PrintInvoiceAndPackingSlipByQty.Model = model.PrintInvoiceAndPackingSlipByQty;
            PrintPackingSlipForVendorPickup.Model = model.PrintPackingSlipForVendorPickup;
            PrintBillOfLading.Model = model.PrintBillOfLading;
            PrintExternalPackingSlip.Model = model.PrintExternalPackingSlip;
            PrintPallet.Model = model.PrintPallet;
            PrintListGroupedByZone.Model = model.PrintListGroupedByZone;
            // Filter names are handed over as item models like every other setting, and no default
            // or validation is applied to them here.
            AwaitingVerificationFilterName.Model = model.AwaitingVerificationFilterName;
            InCheckingFilterName.Model = model.InCheckingFilterName;
            VerifiedFilterName.Model = model.VerifiedFilterName;
            // ExportTo3Pl and each mapping item below get their members independently; this method
            // does not read ExportTo3Pl before filling the mappings, so the mappings load whatever
            // ExportTo3Pl holds.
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
            // Address lines, city, state, zip and country each get their own model member, and
            // nothing here joins or checks them together.
            ThreePlAddress1.Model = model.ThreePlAddress1;
            ThreePlAddress2.Model = model.ThreePlAddress2;
            ThreePlCity.Model = model.ThreePlCity;
            ThreePlState.Model = model.ThreePlState;
            ThreePlZip.Model = model.ThreePlZip;
            ThreePlCountry.Model = model.ThreePlCountry;
            ThreePlPhone.Model = model.ThreePlPhone;
            // After this last line every item has been handed its member from the given model;
            // this method raises nothing itself and never reads ParentViewModel.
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
