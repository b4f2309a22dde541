/*
 * Keeps one settings-item view model for each item-list column and moves their models into and out
 * of an ItemListFormBuilderSettingsModel. Initialize must run first. It builds AllFields and every
 * column child through CreateViewModel, which registers each child in AllFields and makes this
 * instance its parent. SetModel then hands each child its part of a loaded model, and GetModel
 * packs the children's models into a new settings model. RaisePutCustomFieldAfter and
 * GetPutCustomFieldAfterColumnName both walk AllFields: the first flags one column as the place
 * for custom fields, and the second reads that column's display name back.
 */
using OMS.Models.Shared.Settings.FormBuilder.Types;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Settings.FormBuilder;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.Settings.FormBuilder.Types;

/// <summary>
/// Acts as the group parent for its column children, since CreateViewModel hands each child this
/// instance as its ParentViewModel.
/// </summary>
public class ItemListFormBuilderSettingsViewModel : BaseFormBuilderSettingsViewModel<ItemListFormBuilderSettingsModel>, IItemListFormBuilderSettingsViewModel, IFormBuilderGroupParentViewModel
{
    /// <summary>
    /// Stays null until Initialize creates it. After that it lists every child made by
    /// CreateViewModel, in creation order: 45 entries after one Initialize call, with SKU at index
    /// 0 and LotNumber at index 44.
    /// </summary>
    private List<IFormBuilderSettingsItemViewModel> _allFields;
    /// <summary>
    /// Each column field stays null until Initialize assigns it, so the members that dereference
    /// these fields depend on that call.
    /// </summary>
    private IFormBuilderSettingsItemViewModel _sku;
    private IFormBuilderSettingsItemViewModel _itemImage;
    private IFormBuilderSettingsItemViewModel _name;
    private IFormBuilderSettingsItemViewModel _description;
    private IFormBuilderSettingsItemViewModel _mPNumber;
    private IFormBuilderSettingsItemViewModel _itemClass;
    private IFormBuilderSettingsItemViewModel _department;
    private IFormBuilderSettingsItemViewModel _category;
    private IFormBuilderSettingsItemViewModel _brand;
    private IFormBuilderSettingsItemViewModel _safetyStock;
    private IFormBuilderSettingsItemViewModel _dropship;
    private IFormBuilderSettingsItemViewModel _received;
    private IFormBuilderSettingsItemViewModel _soldQty;
    private IFormBuilderSettingsItemViewModel _inStock;
    private IFormBuilderSettingsItemViewModel _negativeStock;
    private IFormBuilderSettingsItemViewModel _allocated;
    private IFormBuilderSettingsItemViewModel _available;
    private IFormBuilderSettingsItemViewModel _notReserved;
    private IFormBuilderSettingsItemViewModel _soDraftQty;
    private IFormBuilderSettingsItemViewModel _inProduction;
    private IFormBuilderSettingsItemViewModel _pendingProduction;
    private IFormBuilderSettingsItemViewModel _producedQty;
    private IFormBuilderSettingsItemViewModel _dateCreated;
    private IFormBuilderSettingsItemViewModel _umPc;
    private IFormBuilderSettingsItemViewModel _incomingPO;
    private IFormBuilderSettingsItemViewModel _availableFromIncomingPO;
    private IFormBuilderSettingsItemViewModel _slt;
    private IFormBuilderSettingsItemViewModel _availableFromSlt;
    private IFormBuilderSettingsItemViewModel _inTransit;
    private IFormBuilderSettingsItemViewModel _priceLevelA;
    private IFormBuilderSettingsItemViewModel _priceLevelB;
    private IFormBuilderSettingsItemViewModel _priceLevelC;
    private IFormBuilderSettingsItemViewModel _avgPrice;
    private IFormBuilderSettingsItemViewModel _lastCost;
    private IFormBuilderSettingsItemViewModel _lastLandedCost;
    private IFormBuilderSettingsItemViewModel _total;
    private IFormBuilderSettingsItemViewModel _avgCOGS;
    private IFormBuilderSettingsItemViewModel _landedCost;
    private IFormBuilderSettingsItemViewModel _totalCost;
    private IFormBuilderSettingsItemViewModel _msrp;
    private IFormBuilderSettingsItemViewModel _percent;
    private IFormBuilderSettingsItemViewModel _invValue;
    private IFormBuilderSettingsItemViewModel _orderable;
    private IFormBuilderSettingsItemViewModel _channel;
    private IFormBuilderSettingsItemViewModel _lotNumber;

    /// <summary>
    /// The setters are public, but AllFields keeps whatever instance CreateViewModel produced. An
    /// instance assigned here later is not added to AllFields, so the two members that walk
    /// AllFields never see it.
    /// </summary>
    public IFormBuilderSettingsItemViewModel SKU { get => _sku; set => _sku = value; }
    public IFormBuilderSettingsItemViewModel ItemImage { get => _itemImage; set => _itemImage = value; }
    public IFormBuilderSettingsItemViewModel Name { get => _name; set => _name = value; }
    public IFormBuilderSettingsItemViewModel Description { get => _description; set => _description = value; }
    public IFormBuilderSettingsItemViewModel MPNumber { get => _mPNumber; set => _mPNumber = value; }
    public IFormBuilderSettingsItemViewModel ItemClass { get => _itemClass; set => _itemClass = value; }
    public IFormBuilderSettingsItemViewModel Department { get => _department; set => _department = value; }
    public IFormBuilderSettingsItemViewModel Category { get => _category; set => _category = value; }
    public IFormBuilderSettingsItemViewModel Brand { get => _brand; set => _brand = value; }
    public IFormBuilderSettingsItemViewModel SafetyStock { get => _safetyStock; set => _safetyStock = value; }
    public IFormBuilderSettingsItemViewModel Dropship { get => _dropship; set => _dropship = value; }
    public IFormBuilderSettingsItemViewModel Received { get => _received; set => _received = value; }
    public IFormBuilderSettingsItemViewModel SoldQty { get => _soldQty; set => _soldQty = value; }
    public IFormBuilderSettingsItemViewModel InStock { get => _inStock; set => _inStock = value; }
    public IFormBuilderSettingsItemViewModel NegativeStock { get => _negativeStock; set => _negativeStock = value; }
    public IFormBuilderSettingsItemViewModel Allocated { get => _allocated; set => _allocated = value; }
    public IFormBuilderSettingsItemViewModel Available { get => _available; set => _available = value; }
    public IFormBuilderSettingsItemViewModel NotReserved { get => _notReserved; set => _notReserved = value; }
    public IFormBuilderSettingsItemViewModel SoDraftQty { get => _soDraftQty; set => _soDraftQty = value; }
    public IFormBuilderSettingsItemViewModel InProduction { get => _inProduction; set => _inProduction = value; }
    public IFormBuilderSettingsItemViewModel PendingProduction { get => _pendingProduction; set => _pendingProduction = value; }
    public IFormBuilderSettingsItemViewModel ProducedQty { get => _producedQty; set => _producedQty = value; }
    public IFormBuilderSettingsItemViewModel DateCreated { get => _dateCreated; set => _dateCreated = value; }
    public IFormBuilderSettingsItemViewModel UmPc { get => _umPc; set => _umPc = value; }
    public IFormBuilderSettingsItemViewModel IncomingPO { get => _incomingPO; set => _incomingPO = value; }
    public IFormBuilderSettingsItemViewModel AvailableFromIncomingPO { get => _availableFromIncomingPO; set => _availableFromIncomingPO = value; }
    public IFormBuilderSettingsItemViewModel SLT { get => _slt; set => _slt = value; }
    public IFormBuilderSettingsItemViewModel AvailableFromSlt { get => _availableFromSlt; set => _availableFromSlt = value; }
    public IFormBuilderSettingsItemViewModel InTransit { get => _inTransit; set => _inTransit = value; }
    public IFormBuilderSettingsItemViewModel PriceLevelA { get => _priceLevelA; set => _priceLevelA = value; }
    public IFormBuilderSettingsItemViewModel PriceLevelB { get => _priceLevelB; set => _priceLevelB = value; }
    public IFormBuilderSettingsItemViewModel PriceLevelC { get => _priceLevelC; set => _priceLevelC = value; }
    public IFormBuilderSettingsItemViewModel AvgPrice { get => _avgPrice; set => _avgPrice = value; }
    public IFormBuilderSettingsItemViewModel LastCost { get => _lastCost; set => _lastCost = value; }
    public IFormBuilderSettingsItemViewModel LastLandedCost { get => _lastLandedCost; set => _lastLandedCost = value; }
    public IFormBuilderSettingsItemViewModel Total { get => _total; set => _total = value; }
    public IFormBuilderSettingsItemViewModel AvgCOGS { get => _avgCOGS; set => _avgCOGS = value; }
    public IFormBuilderSettingsItemViewModel LandedCost { get => _landedCost; set => _landedCost = value; }
    public IFormBuilderSettingsItemViewModel TotalCost { get => _totalCost; set => _totalCost = value; }
    public IFormBuilderSettingsItemViewModel MSRP { get => _msrp; set => _msrp = value; }
    public IFormBuilderSettingsItemViewModel Percent { get => _percent; set => _percent = value; }
    public IFormBuilderSettingsItemViewModel InvValue { get => _invValue; set => _invValue = value; }
    public IFormBuilderSettingsItemViewModel Orderable { get => _orderable; set => _orderable = value; }
    public IFormBuilderSettingsItemViewModel Channel { get => _channel; set => _channel = value; }
    public IFormBuilderSettingsItemViewModel LotNumber { get => _lotNumber; set => _lotNumber = value; }

    /// <summary>
    /// Only Initialize replaces the list, and the private setter keeps outside code from swapping
    /// it.
    /// </summary>
    public List<IFormBuilderSettingsItemViewModel> AllFields { get => _allFields; private set => _allFields = value; }

    /// <summary>
    /// Each child is awaited in turn, so AllFields ends up in the same order as these assignments.
    /// Calling this again creates a fresh list and fresh children, and the previous ones are no
    /// longer referenced here.
    /// </summary>
    public override async Task Initialize()
    {
        // The list must exist before the first CreateViewModel call, because that method adds to
        // AllFields and would throw a NullReferenceException on a null list.
        AllFields = new List<IFormBuilderSettingsItemViewModel>();
        // This order decides which column GetPutCustomFieldAfterColumnName returns when more than
        // one is flagged. For example, Name at index 2 would win over Brand at index 8.
        SKU = await CreateViewModel();
        ItemImage = await CreateViewModel();
        Name = await CreateViewModel();
        Description = await CreateViewModel();
        MPNumber = await CreateViewModel();
        ItemClass = await CreateViewModel();
        Department = await CreateViewModel();
        Category = await CreateViewModel();
        Brand = await CreateViewModel();
        SafetyStock = await CreateViewModel();
        Dropship = await CreateViewModel();
        Received = await CreateViewModel();
        SoldQty = await CreateViewModel();
        InStock = await CreateViewModel();
        NegativeStock = await CreateViewModel();
        Allocated = await CreateViewModel();
        Available = await CreateViewModel();
        NotReserved = await CreateViewModel();
        SoDraftQty = await CreateViewModel();
        InProduction = await CreateViewModel();
        PendingProduction = await CreateViewModel();
        ProducedQty = await CreateViewModel();
        DateCreated = await CreateViewModel();
        UmPc = await CreateViewModel();
        IncomingPO = await CreateViewModel();
        AvailableFromIncomingPO = await CreateViewModel();
        SLT = await CreateViewModel();
        AvailableFromSlt = await CreateViewModel();
        InTransit = await CreateViewModel();
        PriceLevelA = await CreateViewModel();
        PriceLevelB = await CreateViewModel();
        PriceLevelC = await CreateViewModel();
        AvgPrice = await CreateViewModel();
        LastCost = await CreateViewModel();
        LastLandedCost = await CreateViewModel();
        Total = await CreateViewModel();
        AvgCOGS = await CreateViewModel();
        LandedCost = await CreateViewModel();
        TotalCost = await CreateViewModel();
        MSRP = await CreateViewModel();
        Percent = await CreateViewModel();
        InvValue = await CreateViewModel();
        Orderable = await CreateViewModel();
        Channel = await CreateViewModel();
        LotNumber = await CreateViewModel();
    }

    /// <summary>
    /// Requires a prior Initialize, because every column property is dereferenced without a null
    /// check and a missing child throws a NullReferenceException. The model argument's members are
    /// read directly, so it must not be null.
    /// </summary>
    public override void SetModel(ItemListFormBuilderSettingsModel model)
    {
        // The base handling runs before any child receives its part of the model.
        base.SetModel(model);
        // Each child's Model is pointed at the matching member of the incoming model. A null
        // member leaves that child with a null Model, which RaisePutCustomFieldAfter later
        // dereferences.
        SKU.Model = model.SKU;
        ItemImage.Model = model.ItemImage;
        Name.Model = model.Name;
        Description.Model = model.Description;
        MPNumber.Model = model.MPNumber;
        ItemClass.Model = model.ItemClass;
        Department.Model = model.Department;
        Category.Model = model.Category;
        Brand.Model = model.Brand;
        SafetyStock.Model = model.SafetyStock;
        Dropship.Model = model.Dropship;
        Received.Model = model.Received;
        SoldQty.Model = model.SoldQty;
        InStock.Model = model.InStock;
        NegativeStock.Model = model.NegativeStock;
        Allocated.Model = model.Allocated;
        Available.Model = model.Available;
        NotReserved.Model = model.NotReserved;
        SoDraftQty.Model = model.SoDraftQty;
        InProduction.Model = model.InProduction;
        PendingProduction.Model = model.PendingProduction;
        ProducedQty.Model = model.ProducedQty;
        DateCreated.Model = model.DateCreated;
        UmPc.Model = model.UmPc;
        IncomingPO.Model = model.IncomingPO;
        AvailableFromIncomingPO.Model = model.AvailableFromIncomingPO;
        SLT.Model = model.SLT;
        AvailableFromSlt.Model = model.AvailableFromSlt;
        InTransit.Model = model.InTransit;
        PriceLevelA.Model = model.PriceLevelA;
        PriceLevelB.Model = model.PriceLevelB;
        PriceLevelC.Model = model.PriceLevelC;
        AvgPrice.Model = model.AvgPrice;
        LastCost.Model = model.LastCost;
        LastLandedCost.Model = model.LastLandedCost;
        Total.Model = model.Total;
        AvgCOGS.Model = model.AvgCOGS;
        LandedCost.Model = model.LandedCost;
        TotalCost.Model = model.TotalCost;
        MSRP.Model = model.MSRP;
        Percent.Model = model.Percent;
        InvValue.Model = model.InvValue;
        Orderable.Model = model.Orderable;
        Channel.Model = model.Channel;
        LotNumber.Model = model.LotNumber;
    }

    /// <summary>
    /// Builds a new model instead of returning the one given to SetModel. Null-conditional reads
    /// mean a child that is still null (for example, before Initialize) yields a null entry rather
    /// than an exception. This method does not call base.GetModel, so members other than these 45
    /// keep whatever the parameterless constructor and initializers give them.
    /// </summary>
    public override ItemListFormBuilderSettingsModel GetModel()
    {
        return new ItemListFormBuilderSettingsModel()
        {
            SKU = SKU?.Model,
            ItemImage = ItemImage?.Model,
            Name = Name?.Model,
            Description = Description?.Model,
            MPNumber = MPNumber?.Model,
            ItemClass = ItemClass?.Model,
            Department = Department?.Model,
            Category = Category?.Model,
            Brand = Brand?.Model,
            SafetyStock = SafetyStock?.Model,
            Dropship = Dropship?.Model,
            Received = Received?.Model,
            SoldQty = SoldQty?.Model,
            InStock = InStock?.Model,
            NegativeStock = NegativeStock?.Model,
            Allocated = Allocated?.Model,
            Available = Available?.Model,
            NotReserved = NotReserved?.Model,
            SoDraftQty = SoDraftQty?.Model,
            InProduction = InProduction?.Model,
            PendingProduction = PendingProduction?.Model,
            ProducedQty = ProducedQty?.Model,
            DateCreated = DateCreated?.Model,
            UmPc = UmPc?.Model,
            IncomingPO = IncomingPO?.Model,
            AvailableFromIncomingPO = AvailableFromIncomingPO?.Model,
            SLT = SLT?.Model,
            AvailableFromSlt = AvailableFromSlt?.Model,
            InTransit = InTransit?.Model,
            PriceLevelA = PriceLevelA?.Model,
            PriceLevelB = PriceLevelB?.Model,
            PriceLevelC = PriceLevelC?.Model,
            AvgPrice = AvgPrice?.Model,
            LastCost = LastCost?.Model,
            LastLandedCost = LastLandedCost?.Model,
            Total = Total?.Model,
            AvgCOGS = AvgCOGS?.Model,
            LandedCost = LandedCost?.Model,
            TotalCost = TotalCost?.Model,
            MSRP = MSRP?.Model,
            Percent = Percent?.Model,
            InvValue = InvValue?.Model,
            Orderable = Orderable?.Model,
            Channel = Channel?.Model,
            LotNumber = LotNumber?.Model,
        };
    }

    /// <summary>
    /// Makes the custom-field anchor exclusive, like a radio button. The matching item gets the
    /// flag and every other item is cleared. For example, with items A, B and C and a call passing
    /// B, B's Model flag becomes true, and UpdatePutCustomFieldAfter(false) runs on A and C. If the
    /// argument is not in AllFields, every item is cleared and none is set. Before Initialize,
    /// AllFields is null and the loop throws.
    /// </summary>
    public void RaisePutCustomFieldAfter(IFormBuilderSettingsItemViewModel model)
    {
        foreach (var field in AllFields)
        {
            // Both operands are interface-typed, so == compares references. The argument must be
            // the same instance that is stored in AllFields, not an equal copy.
            if (field == model)
            {
                // The flag is written straight on the item's Model, which must not be null or this
                // line throws.
                field.Model.PutCustomFieldAfter = true;
            }
            else
            {
                // The other items are cleared through the item's own UpdatePutCustomFieldAfter
                // method rather than by writing their Model directly.
                field.UpdatePutCustomFieldAfter(false);
            }
        }
    }

    /// <summary>
    /// Returns the DisplayName of the first item in AllFields order whose PutCustomFieldAfter
    /// property is true. It returns null when no item is flagged or when AllFields is still null
    /// before Initialize. It reads the item's own PutCustomFieldAfter property, whereas
    /// RaisePutCustomFieldAfter writes the selected item's flag on its Model.
    /// </summary>
    public string GetPutCustomFieldAfterColumnName()
    {
        return AllFields?.FirstOrDefault(x => x.PutCustomFieldAfter)?.DisplayName;
    }

    /// <summary>
    /// Initialize calls this for each column. The child is resolved as the concrete
    /// FormBuilderSettingsItemViewModel from the dependency locator, and each call resolves one
    /// child. The method needs AllFields to exist already, because the child is appended to it.
    /// </summary>
    protected override async Task<FormBuilderSettingsItemViewModel> CreateViewModel()
    {
        var itemViewModel = DependencyLocatorBase.Resolve<FormBuilderSettingsItemViewModel>();
        // ParentViewModel is assigned before the child's Initialize is awaited, so the parent link
        // is already set while the child initializes.
        itemViewModel.ParentViewModel = this;
        await itemViewModel.Initialize();
        // The child is registered only after its own Initialize completes. If that call throws,
        // the child never reaches AllFields.
        AllFields.Add(itemViewModel);
        return itemViewModel;
    }
}
