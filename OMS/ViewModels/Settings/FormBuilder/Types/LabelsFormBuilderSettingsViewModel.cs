/*
 * Holds the twenty-two case label field items of a label settings screen, each an
 * IFormBuilderCaseLabelSettingsItemViewModel kept in a private field behind a get/set property.
 * Initialize fills every property by awaiting the inherited CreateCaseLabelViewModel once per
 * field. GetModel reads each item's Model into a fresh LabelsFormBuilderSettingsModel. The two
 * methods share nothing but these properties, so GetModel reflects whatever items are assigned at
 * the moment it runs, and a second successful Initialize replaces each item with the one the new
 * call returns. A new label field has to be added in four places here: the fields, the properties,
 * Initialize and GetModel.
 */
using System.Threading.Tasks;
using OMS.Models.Shared.Settings.FormBuilder.Types;
using OMS.ViewModels.Core.Settings.FormBuilder;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;

namespace OMS.ViewModels.Settings.FormBuilder.Types
{
    /// <summary>
    /// Settings view model for the shipping case label fields. It holds one case-label item per
    /// label field and gathers them into a LabelsFormBuilderSettingsModel when saving.
    /// </summary>
    public class LabelsFormBuilderSettingsViewModel : BaseFormBuilderSettingsViewModel<LabelsFormBuilderSettingsModel>, ILabelsFormBuilderSettingsViewModel
    {
        /// <summary>
        /// Backing fields, one per case label field. The public properties below only expose them.
        /// </summary>
        private IFormBuilderCaseLabelSettingsItemViewModel _caseLabelAddressFrom;
        /// <summary>
        /// Each of these fields is written only through its matching property. Initialize and the
        /// public setters are therefore the only ways an item can change.
        /// </summary>
        private IFormBuilderCaseLabelSettingsItemViewModel _caseLabelAddressTo;
        private IFormBuilderCaseLabelSettingsItemViewModel _caseLabelSaleOrderNumber;
        private IFormBuilderCaseLabelSettingsItemViewModel _caseLabelCustomerPoNumber;
        private IFormBuilderCaseLabelSettingsItemViewModel _caseLabelItemBarcode;
        private IFormBuilderCaseLabelSettingsItemViewModel _caseLabelShippingInstructions;
        private IFormBuilderCaseLabelSettingsItemViewModel _caseLabelCustomer;
        private IFormBuilderCaseLabelSettingsItemViewModel _caseLabelShipOrderNumber;
        private IFormBuilderCaseLabelSettingsItemViewModel _caseLabelCase;
        private IFormBuilderCaseLabelSettingsItemViewModel _caseLabelUom;
        private IFormBuilderCaseLabelSettingsItemViewModel _caseLabelItemName;
        private IFormBuilderCaseLabelSettingsItemViewModel _caseLabelTag;
        private IFormBuilderCaseLabelSettingsItemViewModel _caseLabelManufacturerPartNumber;
        private IFormBuilderCaseLabelSettingsItemViewModel _caseLabelParentItemName;
        private IFormBuilderCaseLabelSettingsItemViewModel _caseLabelBrand;
        private IFormBuilderCaseLabelSettingsItemViewModel _caseLabelDepartment;
        private IFormBuilderCaseLabelSettingsItemViewModel _caseLabelCategory;
        private IFormBuilderCaseLabelSettingsItemViewModel _caseLabelLocation;
        private IFormBuilderCaseLabelSettingsItemViewModel _caseLabelDescription;
        /// <summary>
        /// TotalQty, TotalCartons and UnitPerCase are ordinary items of the same type as the text
        /// fields. This class gives them no numeric handling of its own.
        /// </summary>
        private IFormBuilderCaseLabelSettingsItemViewModel _caseLabelTotalQty;
        private IFormBuilderCaseLabelSettingsItemViewModel _caseLabelTotalCartons;
        private IFormBuilderCaseLabelSettingsItemViewModel _caseLabelUnitPerCase;

        /// <summary>
        /// Read-only accessors, one per field, paired with the backing fields above. They are null
        /// until Initialize has created the matching item.
        /// </summary>
        public IFormBuilderCaseLabelSettingsItemViewModel CaseLabelAddressFrom { get => _caseLabelAddressFrom; set => _caseLabelAddressFrom = value; }

        /// <summary>
        /// The setters are public, so a caller can swap in a different item after Initialize.
        /// GetModel then saves the swapped-in item's Model, and assigning null makes that field
        /// save as null.
        /// </summary>
        public IFormBuilderCaseLabelSettingsItemViewModel CaseLabelAddressTo { get => _caseLabelAddressTo; set => _caseLabelAddressTo = value; }

        public IFormBuilderCaseLabelSettingsItemViewModel CaseLabelSaleOrderNumber { get => _caseLabelSaleOrderNumber; set => _caseLabelSaleOrderNumber = value; }

        public IFormBuilderCaseLabelSettingsItemViewModel CaseLabelCustomerPoNumber { get => _caseLabelCustomerPoNumber; set => _caseLabelCustomerPoNumber = value; }

        public IFormBuilderCaseLabelSettingsItemViewModel CaseLabelItemBarcode { get => _caseLabelItemBarcode; set => _caseLabelItemBarcode = value; }

        public IFormBuilderCaseLabelSettingsItemViewModel CaseLabelShippingInstructions { get => _caseLabelShippingInstructions; set => _caseLabelShippingInstructions = value; }

        public IFormBuilderCaseLabelSettingsItemViewModel CaseLabelCustomer { get => _caseLabelCustomer; set => _caseLabelCustomer = value; }

        public IFormBuilderCaseLabelSettingsItemViewModel CaseLabelShipOrderNumber { get => _caseLabelShipOrderNumber; set => _caseLabelShipOrderNumber = value; }

        public IFormBuilderCaseLabelSettingsItemViewModel CaseLabelCase { get => _caseLabelCase; set => _caseLabelCase = value; }

        public IFormBuilderCaseLabelSettingsItemViewModel CaseLabelUom { get => _caseLabelUom; set => _caseLabelUom = value; }

        public IFormBuilderCaseLabelSettingsItemViewModel CaseLabelItemName { get => _caseLabelItemName; set => _caseLabelItemName = value; }

        public IFormBuilderCaseLabelSettingsItemViewModel CaseLabelTag { get => _caseLabelTag; set => _caseLabelTag = value; }

        public IFormBuilderCaseLabelSettingsItemViewModel CaseLabelManufacturerPartNumber { get => _caseLabelManufacturerPartNumber; set => _caseLabelManufacturerPartNumber = value; }

        public IFormBuilderCaseLabelSettingsItemViewModel CaseLabelParentItemName { get => _caseLabelParentItemName; set => _caseLabelParentItemName = value; }

        public IFormBuilderCaseLabelSettingsItemViewModel CaseLabelBrand { get => _caseLabelBrand; set => _caseLabelBrand = value; }
        /// <summary>
        /// Brand through UnitPerCase follow the same pattern as the spaced properties above. Each
        /// is a plain get/set over the matching field, with no validation or change notification of
        /// its own.
        /// </summary>
        public IFormBuilderCaseLabelSettingsItemViewModel CaseLabelDepartment { get => _caseLabelDepartment; set => _caseLabelDepartment = value; }
        public IFormBuilderCaseLabelSettingsItemViewModel CaseLabelCategory { get => _caseLabelCategory; set => _caseLabelCategory = value; }
        public IFormBuilderCaseLabelSettingsItemViewModel CaseLabelLocation { get => _caseLabelLocation; set => _caseLabelLocation = value; }
        public IFormBuilderCaseLabelSettingsItemViewModel CaseLabelDescription { get => _caseLabelDescription; set => _caseLabelDescription = value; }
        public IFormBuilderCaseLabelSettingsItemViewModel CaseLabelTotalQty { get => _caseLabelTotalQty; set => _caseLabelTotalQty = value; }
        public IFormBuilderCaseLabelSettingsItemViewModel CaseLabelTotalCartons { get => _caseLabelTotalCartons; set => _caseLabelTotalCartons = value; }
        public IFormBuilderCaseLabelSettingsItemViewModel CaseLabelUnitPerCase { get => _caseLabelUnitPerCase; set => _caseLabelUnitPerCase = value; }

        /// <summary>
        /// Each field gets its own view model from CreateCaseLabelViewModel, created one after
        /// another in declaration order. Every call is awaited before the next starts, so no two
        /// creations overlap. If one call throws, Initialize stops there and the later fields are
        /// left unset.
        /// </summary>
        public override async Task Initialize()
        {
            // AddressFrom is created first. Because the creation calls run one at a time, an
            // exception in this first call leaves every property holding whatever it held before,
            // which is null on a fresh instance.
            CaseLabelAddressFrom = await CreateCaseLabelViewModel();
            CaseLabelAddressTo = await CreateCaseLabelViewModel();
            CaseLabelSaleOrderNumber = await CreateCaseLabelViewModel();
            CaseLabelCustomerPoNumber = await CreateCaseLabelViewModel();
            CaseLabelItemBarcode = await CreateCaseLabelViewModel();
            CaseLabelShippingInstructions = await CreateCaseLabelViewModel();
            CaseLabelCustomer = await CreateCaseLabelViewModel();
            CaseLabelShipOrderNumber = await CreateCaseLabelViewModel();
            CaseLabelCase = await CreateCaseLabelViewModel();
            // Example: on a fresh instance, suppose this call throws. The nine properties from
            // CaseLabelAddressFrom to CaseLabelCase then hold items, while CaseLabelUom and the
            // twelve after it stay null. GetModel would then write nine models and thirteen nulls.
            CaseLabelUom = await CreateCaseLabelViewModel();
            CaseLabelItemName = await CreateCaseLabelViewModel();
            CaseLabelTag = await CreateCaseLabelViewModel();
            CaseLabelManufacturerPartNumber = await CreateCaseLabelViewModel();
            CaseLabelParentItemName = await CreateCaseLabelViewModel();
            CaseLabelBrand = await CreateCaseLabelViewModel();
            CaseLabelDepartment = await CreateCaseLabelViewModel();
            CaseLabelCategory = await CreateCaseLabelViewModel();
            CaseLabelLocation = await CreateCaseLabelViewModel();
            CaseLabelDescription = await CreateCaseLabelViewModel();
            CaseLabelTotalQty = await CreateCaseLabelViewModel();
            CaseLabelTotalCartons = await CreateCaseLabelViewModel();
            // This is the last assignment. Only once this line completes does every property hold
            // an item from this run of Initialize.
            CaseLabelUnitPerCase = await CreateCaseLabelViewModel();
        }

        /// <summary>
        /// Builds a new settings model from the current items. The "?." means that a field whose
        /// view model was never created, for example when GetModel runs before Initialize finishes,
        /// is written as null instead of throwing. Each property on the model maps one-to-one to
        /// the property of the same name here. A field added to the model but left out of this
        /// initializer keeps its default value.
        /// </summary>
        public override LabelsFormBuilderSettingsModel GetModel()
        {
            // Each ?.Model is read once, when GetModel runs. Reassigning one of these properties
            // afterwards does not change a model that has already been returned. Because the
            // initializer names the model's properties directly, renaming or removing a property
            // on either side stops this code from compiling, which keeps the two lists in step.
            return new LabelsFormBuilderSettingsModel
            {
                CaseLabelAddressFrom = CaseLabelAddressFrom?.Model,
                CaseLabelAddressTo = CaseLabelAddressTo?.Model,
                CaseLabelSaleOrderNumber = CaseLabelSaleOrderNumber?.Model,
                CaseLabelCustomerPoNumber = CaseLabelCustomerPoNumber?.Model,
                CaseLabelItemBarcode = CaseLabelItemBarcode?.Model,
                CaseLabelShippingInstructions = CaseLabelShippingInstructions?.Model,
                CaseLabelCustomer = CaseLabelCustomer?.Model,
                CaseLabelShipOrderNumber = CaseLabelShipOrderNumber?.Model,
                CaseLabelCase = CaseLabelCase?.Model,
                CaseLabelUom = CaseLabelUom?.Model,
                CaseLabelItemName = CaseLabelItemName?.Model,
                CaseLabelTag = CaseLabelTag?.Model,
                CaseLabelManufacturerPartNumber = CaseLabelManufacturerPartNumber?.Model,
                CaseLabelParentItemName = CaseLabelParentItemName?.Model,
                CaseLabelBrand = CaseLabelBrand?.Model,
                CaseLabelDepartment = CaseLabelDepartment?.Model,
                CaseLabelCategory = CaseLabelCategory?.Model,
                CaseLabelLocation = CaseLabelLocation?.Model,
                CaseLabelDescription = CaseLabelDescription?.Model,
                CaseLabelTotalQty = CaseLabelTotalQty?.Model,
                CaseLabelTotalCartons = CaseLabelTotalCartons?.Model,
                CaseLabelUnitPerCase = CaseLabelUnitPerCase?.Model
            };
        }
    }
}
