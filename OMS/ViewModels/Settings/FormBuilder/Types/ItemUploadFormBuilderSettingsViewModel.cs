/*
 * Holds one settings child view model for each field of an item upload form, and converts between
 * those children and a single ItemUploadFormBuilderSettingsModel. Initialize fills all 47 fields
 * by awaiting CreateViewModel once per field. SetModel then hands each child the matching part of
 * an incoming model, and GetModel gathers the children's current Model values into a fresh model.
 * The 47 fields are the only state, shared by the public properties and all three methods.
 * Initialize has to finish before SetModel runs, because SetModel dereferences every field without
 * a null check.
 */
using OMS.Models.Shared.Settings.FormBuilder.Types;
using OMS.ViewModels.Core.Settings.FormBuilder;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;
using System.Threading.Tasks;

namespace OMS.ViewModels.Settings.FormBuilder.Types
{
    /// <summary>
    /// Closes the generic base over ItemUploadFormBuilderSettingsModel, so the GetModel and
    /// SetModel overrides below take and return that exact type. CreateViewModel and the base
    /// SetModel used by this class come from the base class.
    /// </summary>
    public class ItemUploadFormBuilderSettingsViewModel : BaseFormBuilderSettingsViewModel<ItemUploadFormBuilderSettingsModel>, IItemUploadFormBuilderSettingsViewModel
    {
        #region Events & Delegates

        #endregion

        #region Private Members
        /// <summary>
        /// Each field backs the property of the same name and stays null until Initialize assigns
        /// it. The order here differs from the order used in Initialize, SetModel and GetModel.
        /// Every method pairs a field with the model property of the same name, so order carries no
        /// meaning. A new form field needs a field, a property and one line in each of the three
        /// methods.
        /// </summary>
        private IFormBuilderSettingsItemViewModel _upc;
        private IFormBuilderSettingsItemViewModel _sku;
        private IFormBuilderSettingsItemViewModel _imageLink;
        private IFormBuilderSettingsItemViewModel _parentItem;
        private IFormBuilderSettingsItemViewModel _itemName;
        private IFormBuilderSettingsItemViewModel _description;
        private IFormBuilderSettingsItemViewModel _keywords;
        private IFormBuilderSettingsItemViewModel _itemClass;
        private IFormBuilderSettingsItemViewModel _orderable;
        private IFormBuilderSettingsItemViewModel _department;
        private IFormBuilderSettingsItemViewModel _brand;
        private IFormBuilderSettingsItemViewModel _category;
        private IFormBuilderSettingsItemViewModel _vendorName;
        private IFormBuilderSettingsItemViewModel _markVendorAsPreferred;
        private IFormBuilderSettingsItemViewModel _manufacturerPartNumber;
        private IFormBuilderSettingsItemViewModel _safetyStock;
        private IFormBuilderSettingsItemViewModel _stockItem;
        private IFormBuilderSettingsItemViewModel _createPoRequest;
        private IFormBuilderSettingsItemViewModel _syncItemAs;
        private IFormBuilderSettingsItemViewModel _replaceOnSync;
        private IFormBuilderSettingsItemViewModel _isDropShip;
        private IFormBuilderSettingsItemViewModel _package;
        private IFormBuilderSettingsItemViewModel _rawMaterial;
        private IFormBuilderSettingsItemViewModel _orderCost;
        private IFormBuilderSettingsItemViewModel _listCost;
        private IFormBuilderSettingsItemViewModel _msrp;
        private IFormBuilderSettingsItemViewModel _priceLevelA;
        private IFormBuilderSettingsItemViewModel _priceLevelB;
        private IFormBuilderSettingsItemViewModel _priceLevelC;
        private IFormBuilderSettingsItemViewModel _taxCode;
        private IFormBuilderSettingsItemViewModel _weightPerUnit;
        private IFormBuilderSettingsItemViewModel _lengthPerUnit;
        private IFormBuilderSettingsItemViewModel _widthPerUnit;
        private IFormBuilderSettingsItemViewModel _caseLength;
        private IFormBuilderSettingsItemViewModel _caseWidth;
        private IFormBuilderSettingsItemViewModel _caseHeight;
        private IFormBuilderSettingsItemViewModel _caseWeight;
        private IFormBuilderSettingsItemViewModel _isDefaultCaseRule;
        private IFormBuilderSettingsItemViewModel _roundupCaseRule;
        private IFormBuilderSettingsItemViewModel _itemType;
        private IFormBuilderSettingsItemViewModel _incomeAccount;
        private IFormBuilderSettingsItemViewModel _cogsAccount;
        private IFormBuilderSettingsItemViewModel _assetAccount;
        private IFormBuilderSettingsItemViewModel _itemCost;
        private IFormBuilderSettingsItemViewModel _heightPerUnit;
        private IFormBuilderSettingsItemViewModel _serializedItem;
        private IFormBuilderSettingsItemViewModel _lotNumbered;

        #endregion

        #region Public Properties
        /// <summary>
        /// These properties read and write the backing fields directly and raise no change
        /// notification in this class. A setter accepts null. GetModel then yields null for that
        /// entry, while a later SetModel throws NullReferenceException when it reaches that field.
        /// </summary>
        public IFormBuilderSettingsItemViewModel Upc { get => _upc; set => _upc = value; }
        public IFormBuilderSettingsItemViewModel Sku { get => _sku; set => _sku = value; }
        public IFormBuilderSettingsItemViewModel ImageLink { get => _imageLink; set => _imageLink = value; }
        public IFormBuilderSettingsItemViewModel ParentItem { get => _parentItem; set => _parentItem = value; }
        public IFormBuilderSettingsItemViewModel ItemName { get => _itemName; set => _itemName = value; }
        public IFormBuilderSettingsItemViewModel Description { get => _description; set => _description = value; }
        public IFormBuilderSettingsItemViewModel Keywords { get => _keywords; set => _keywords = value; }
        public IFormBuilderSettingsItemViewModel ItemClass { get => _itemClass; set => _itemClass = value; }
        public IFormBuilderSettingsItemViewModel Orderable { get => _orderable; set => _orderable = value; }
        public IFormBuilderSettingsItemViewModel Department { get => _department; set => _department = value; }
        public IFormBuilderSettingsItemViewModel Brand { get => _brand; set => _brand = value; }
        public IFormBuilderSettingsItemViewModel Category { get => _category; set => _category = value; }
        public IFormBuilderSettingsItemViewModel VendorName { get => _vendorName; set => _vendorName = value; }
        public IFormBuilderSettingsItemViewModel MarkVendorAsPreferred { get => _markVendorAsPreferred; set => _markVendorAsPreferred = value; }
        public IFormBuilderSettingsItemViewModel ManufacturerPartNumber { get => _manufacturerPartNumber; set => _manufacturerPartNumber = value; }
        public IFormBuilderSettingsItemViewModel SafetyStock { get => _safetyStock; set => _safetyStock = value; }
        public IFormBuilderSettingsItemViewModel StockItem { get => _stockItem; set => _stockItem = value; }
        public IFormBuilderSettingsItemViewModel CreatePoRequest { get => _createPoRequest; set => _createPoRequest = value; }
        public IFormBuilderSettingsItemViewModel SyncItemAs { get => _syncItemAs; set => _syncItemAs = value; }
        public IFormBuilderSettingsItemViewModel ReplaceOnSync { get => _replaceOnSync; set => _replaceOnSync = value; }
        public IFormBuilderSettingsItemViewModel IsDropShip { get => _isDropShip; set => _isDropShip = value; }
        public IFormBuilderSettingsItemViewModel Package { get => _package; set => _package = value; }
        public IFormBuilderSettingsItemViewModel RawMaterial { get => _rawMaterial; set => _rawMaterial = value; }
        public IFormBuilderSettingsItemViewModel OrderCost { get => _orderCost; set => _orderCost = value; }
        public IFormBuilderSettingsItemViewModel ItemCost { get => _itemCost; set => _itemCost = value; }
        public IFormBuilderSettingsItemViewModel ListCost { get => _listCost; set => _listCost = value; }
        public IFormBuilderSettingsItemViewModel MSRP { get => _msrp; set => _msrp = value; }
        public IFormBuilderSettingsItemViewModel PriceLevelA { get => _priceLevelA; set => _priceLevelA = value; }
        public IFormBuilderSettingsItemViewModel PriceLevelB { get => _priceLevelB; set => _priceLevelB = value; }
        public IFormBuilderSettingsItemViewModel PriceLevelC { get => _priceLevelC; set => _priceLevelC = value; }
        public IFormBuilderSettingsItemViewModel TaxCode { get => _taxCode; set => _taxCode = value; }
        public IFormBuilderSettingsItemViewModel WeightPerUnit { get => _weightPerUnit; set => _weightPerUnit = value; }
        public IFormBuilderSettingsItemViewModel LengthPerUnit { get => _lengthPerUnit; set => _lengthPerUnit = value; }
        public IFormBuilderSettingsItemViewModel WidthPerUnit { get => _widthPerUnit; set => _widthPerUnit = value; }
        public IFormBuilderSettingsItemViewModel HeightPerUnit { get => _heightPerUnit; set => _heightPerUnit = value; }
        public IFormBuilderSettingsItemViewModel CaseLength { get => _caseLength; set => _caseLength = value; }
        public IFormBuilderSettingsItemViewModel CaseWidth { get => _caseWidth; set => _caseWidth = value; }
        public IFormBuilderSettingsItemViewModel CaseHeight { get => _caseHeight; set => _caseHeight = value; }
        public IFormBuilderSettingsItemViewModel CaseWeight { get => _caseWeight; set => _caseWeight = value; }
        public IFormBuilderSettingsItemViewModel IsDefaultCaseRule { get => _isDefaultCaseRule; set => _isDefaultCaseRule = value; }
        public IFormBuilderSettingsItemViewModel RoundupCaseRule { get => _roundupCaseRule; set => _roundupCaseRule = value; }
        public IFormBuilderSettingsItemViewModel ItemType { get => _itemType; set => _itemType = value; }
        public IFormBuilderSettingsItemViewModel IncomeAccount { get => _incomeAccount; set => _incomeAccount = value; }
        public IFormBuilderSettingsItemViewModel CogsAccount { get => _cogsAccount; set => _cogsAccount = value; }
        public IFormBuilderSettingsItemViewModel AssetAccount { get => _assetAccount; set => _assetAccount = value; }
        public IFormBuilderSettingsItemViewModel SerializedItem { get => _serializedItem; set => _serializedItem = value; }
        public IFormBuilderSettingsItemViewModel LotNumbered { get => _lotNumbered; set => _lotNumbered = value; }

        #endregion

        #region Public Override Methods

        /// <summary>
        /// Builds a new model on every call instead of returning a stored one, so the caller gets a
        /// snapshot of what the children hold at that moment. Each entry uses the null-conditional
        /// operator, so a child that is still null, as before Initialize, contributes null instead
        /// of throwing. Only these 47 entries are filled here, and the base class is not consulted.
        /// </summary>
        public override ItemUploadFormBuilderSettingsModel GetModel()
        {
            // The object initializer runs the parameterless constructor first and then these 47
            // assignments in order. Any property of the model that the initializer leaves out
            // keeps whatever the constructor gives it. Each child is read exactly once, through
            // its property rather than its field, so a child swapped in through a setter is the
            // one used.
            return new ItemUploadFormBuilderSettingsModel()
            {
                Upc = Upc?.Model,
                Sku = Sku?.Model,
                ImageLink = ImageLink?.Model,
                ParentItem = ParentItem?.Model,
                ItemName = ItemName?.Model,
                Description = Description?.Model,
                Keywords = Keywords?.Model,
                ItemClass = ItemClass?.Model,
                Orderable = Orderable?.Model,
                Department = Department?.Model,
                Brand = Brand?.Model,
                Category = Category?.Model,
                VendorName = VendorName?.Model,
                MarkVendorAsPreferred = MarkVendorAsPreferred?.Model,
                ManufacturerPartNumber = ManufacturerPartNumber?.Model,
                SafetyStock = SafetyStock?.Model,
                StockItem = StockItem?.Model,
                CreatePoRequest = CreatePoRequest?.Model,
                SyncItemAs = SyncItemAs?.Model,
                ReplaceOnSync = ReplaceOnSync?.Model,
                IsDropShip = IsDropShip?.Model,
                Package = Package?.Model,
                RawMaterial = RawMaterial?.Model,
                OrderCost = OrderCost?.Model,
                ItemCost = ItemCost?.Model,
                ListCost = ListCost?.Model,
                MSRP = MSRP?.Model,
                PriceLevelA = PriceLevelA?.Model,
                PriceLevelB = PriceLevelB?.Model,
                PriceLevelC = PriceLevelC?.Model,
                TaxCode = TaxCode?.Model,
                WeightPerUnit = WeightPerUnit?.Model,
                LengthPerUnit = LengthPerUnit?.Model,
                WidthPerUnit = WidthPerUnit?.Model,
                HeightPerUnit = HeightPerUnit?.Model,
                CaseLength = CaseLength?.Model,
                CaseWidth = CaseWidth?.Model,
                CaseHeight = CaseHeight?.Model,
                CaseWeight = CaseWeight?.Model,
                IsDefaultCaseRule = IsDefaultCaseRule?.Model,
                RoundupCaseRule = RoundupCaseRule?.Model,
                ItemType = ItemType?.Model,
                IncomeAccount = IncomeAccount?.Model,
                CogsAccount = CogsAccount?.Model,
                AssetAccount = AssetAccount?.Model,
                SerializedItem = SerializedItem?.Model,
                LotNumbered = LotNumbered?.Model
            };
        }

        /// <summary>
        /// Awaits CreateViewModel once per field, one after another, so each child is requested
        /// only after the previous call has completed. If one call throws, the exception leaves
        /// this method at that line and the later fields keep their earlier values. Every call
        /// reassigns its field, so a child set earlier through a property, or one already loaded by
        /// SetModel, is replaced. Calling Initialize again after SetModel therefore loses the
        /// loaded settings until SetModel runs again.
        /// </summary>
        public override async Task Initialize()
        {
            // The order of these awaits differs from the field declarations; it only decides which
            // child is requested first and has no effect on the field-to-property pairing.
            _upc = await CreateViewModel();
            _sku = await CreateViewModel();
            _imageLink = await CreateViewModel();
            _parentItem = await CreateViewModel();
            _itemName = await CreateViewModel();
            _description = await CreateViewModel();
            _keywords = await CreateViewModel();
            _itemClass = await CreateViewModel();
            _orderable = await CreateViewModel();
            _department = await CreateViewModel();
            _brand = await CreateViewModel();
            _category = await CreateViewModel();
            _vendorName = await CreateViewModel();
            _markVendorAsPreferred = await CreateViewModel();
            _manufacturerPartNumber = await CreateViewModel();
            _safetyStock = await CreateViewModel();
            _stockItem = await CreateViewModel();
            _createPoRequest = await CreateViewModel();
            _syncItemAs = await CreateViewModel();
            _replaceOnSync = await CreateViewModel();
            _isDropShip = await CreateViewModel();
            _package = await CreateViewModel();
            _rawMaterial = await CreateViewModel();
            _orderCost = await CreateViewModel();
            _itemCost = await CreateViewModel();
            _listCost = await CreateViewModel();
            _msrp = await CreateViewModel();
            _priceLevelA = await CreateViewModel();
            _priceLevelB = await CreateViewModel();
            _priceLevelC = await CreateViewModel();
            _taxCode = await CreateViewModel();
            _weightPerUnit = await CreateViewModel();
            _lengthPerUnit = await CreateViewModel();
            _widthPerUnit = await CreateViewModel();
            _heightPerUnit = await CreateViewModel();
            _caseLength = await CreateViewModel();
            _caseWidth = await CreateViewModel();
            _caseHeight = await CreateViewModel();
            _caseWeight = await CreateViewModel();
            _isDefaultCaseRule = await CreateViewModel();
            _roundupCaseRule = await CreateViewModel();
            _itemType = await CreateViewModel();
            _incomeAccount = await CreateViewModel();
            _cogsAccount = await CreateViewModel();
            _assetAccount = await CreateViewModel();
            _serializedItem = await CreateViewModel();
            // After this last assignment every field has been assigned, which is the state
            // SetModel depends on.
            _lotNumbered = await CreateViewModel();
        }

        /// <summary>
        /// Calls the base SetModel first, then pushes each part of the incoming model into the
        /// matching child. All fields must already have been assigned by Initialize. A field that
        /// is still null throws NullReferenceException at its line, and the children before it will
        /// already have been updated while those after it are not.
        /// </summary>
        public override void SetModel(ItemUploadFormBuilderSettingsModel model)
        {
            // The base call runs before any child is touched, so whatever the base class does with
            // the model happens before the children receive their parts. If it throws, none of the
            // children are changed.
            base.SetModel(model);

            // model?.X evaluates to null when model itself is null, so SetModel(null) does not
            // throw in these lines but sets the Model of all 47 children to null. With a non-null
            // model whose Upc is null, only the Upc child gets null and the others receive their
            // own parts.
            _upc.Model = model?.Upc;
            _sku.Model = model?.Sku;
            _imageLink.Model = model?.ImageLink;
            _parentItem.Model = model?.ParentItem;
            _itemName.Model = model?.ItemName;
            _description.Model = model?.Description;
            _keywords.Model = model?.Keywords;
            _itemClass.Model = model?.ItemClass;
            _orderable.Model = model?.Orderable;
            _department.Model = model?.Department;
            _brand.Model = model?.Brand;
            _category.Model = model?.Category;
            _vendorName.Model = model?.VendorName;
            _markVendorAsPreferred.Model = model?.MarkVendorAsPreferred;
            _manufacturerPartNumber.Model = model?.ManufacturerPartNumber;
            _safetyStock.Model = model?.SafetyStock;
            _stockItem.Model = model?.StockItem;
            _createPoRequest.Model = model?.CreatePoRequest;
            _syncItemAs.Model = model?.SyncItemAs;
            _replaceOnSync.Model = model?.ReplaceOnSync;
            _isDropShip.Model = model?.IsDropShip;
            _package.Model = model?.Package;
            _rawMaterial.Model = model?.RawMaterial;
            _orderCost.Model = model?.OrderCost;
            _itemCost.Model = model?.ItemCost;
            _listCost.Model = model?.ListCost;
            _msrp.Model = model?.MSRP;
            _priceLevelA.Model = model?.PriceLevelA;
            _priceLevelB.Model = model?.PriceLevelB;
            _priceLevelC.Model = model?.PriceLevelC;
            _taxCode.Model = model?.TaxCode;
            _weightPerUnit.Model = model?.WeightPerUnit;
            // HeightPerUnit is set before LengthPerUnit and WidthPerUnit here, unlike in
            // Initialize and GetModel. Each line touches only its own child, so this order has no
            // effect on the result.
            _heightPerUnit.Model = model?.HeightPerUnit;
            _lengthPerUnit.Model = model?.LengthPerUnit;
            _widthPerUnit.Model = model?.WidthPerUnit;
            _caseLength.Model = model?.CaseLength;
            _caseWidth.Model = model?.CaseWidth;
            _caseHeight.Model = model?.CaseHeight;
            _caseWeight.Model = model?.CaseWeight;
            _isDefaultCaseRule.Model = model?.IsDefaultCaseRule;
            _roundupCaseRule.Model = model?.RoundupCaseRule;
            _itemType.Model = model?.ItemType;
            _incomeAccount.Model = model?.IncomeAccount;
            _cogsAccount.Model = model?.CogsAccount;
            _assetAccount.Model = model?.AssetAccount;
            _serializedItem.Model = model?.SerializedItem;
            // SetModel neither returns nor reads the children after these assignments. A following
            // GetModel reflects whatever each child's Model holds after being given these values.
            _lotNumbered.Model = model?.LotNumbered;
        }

        #endregion

        #region Commands

        #endregion

        #region Constructors & Destructors

        #endregion

        #region Private Methods

        #endregion
    }
}
