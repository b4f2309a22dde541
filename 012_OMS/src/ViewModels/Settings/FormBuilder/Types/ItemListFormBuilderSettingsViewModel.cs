using OMS.Models.Shared.Settings.FormBuilder.Types;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Settings.FormBuilder;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.Settings.FormBuilder.Types;

/// <summary>
/// View model for the item list form settings. Besides mapping each column to a child view model,
/// it acts as the group parent that lets exactly one column be marked as the place after which
/// custom fields go.
/// </summary>
public class ItemListFormBuilderSettingsViewModel : BaseFormBuilderSettingsViewModel<ItemListFormBuilderSettingsModel>, IItemListFormBuilderSettingsViewModel, IFormBuilderGroupParentViewModel
{
    /// <summary>
    /// Every child created through CreateViewModel, in creation order. RaisePutCustomFieldAfter and
    /// GetPutCustomFieldAfterColumnName read this list, so a field built any other way is ignored
    /// by both.
    /// </summary>
    private List<IFormBuilderSettingsItemViewModel> _allFields;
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

    public IFormBuilderSettingsItemViewModel SKU => _sku;
    public IFormBuilderSettingsItemViewModel ItemImage => _itemImage;
    public IFormBuilderSettingsItemViewModel Name => _name;
    public IFormBuilderSettingsItemViewModel Description => _description;
    public IFormBuilderSettingsItemViewModel MPNumber => _mPNumber;
    public IFormBuilderSettingsItemViewModel ItemClass => _itemClass;
    public IFormBuilderSettingsItemViewModel Department => _department;
    public IFormBuilderSettingsItemViewModel Category => _category;
    public IFormBuilderSettingsItemViewModel Brand => _brand;
    public IFormBuilderSettingsItemViewModel SafetyStock => _safetyStock;
    public IFormBuilderSettingsItemViewModel Dropship => _dropship;
    public IFormBuilderSettingsItemViewModel Received => _received;
    public IFormBuilderSettingsItemViewModel SoldQty => _soldQty;
    public IFormBuilderSettingsItemViewModel InStock => _inStock;
    public IFormBuilderSettingsItemViewModel NegativeStock => _negativeStock;
    public IFormBuilderSettingsItemViewModel Allocated => _allocated;
    public IFormBuilderSettingsItemViewModel Available => _available;
    public IFormBuilderSettingsItemViewModel NotReserved => _notReserved;
    public IFormBuilderSettingsItemViewModel SoDraftQty => _soDraftQty;
    public IFormBuilderSettingsItemViewModel InProduction => _inProduction;
    public IFormBuilderSettingsItemViewModel PendingProduction => _pendingProduction;
    public IFormBuilderSettingsItemViewModel ProducedQty => _producedQty;
    public IFormBuilderSettingsItemViewModel DateCreated => _dateCreated;
    public IFormBuilderSettingsItemViewModel UmPc => _umPc;
    public IFormBuilderSettingsItemViewModel IncomingPO => _incomingPO;
    public IFormBuilderSettingsItemViewModel AvailableFromIncomingPO => _availableFromIncomingPO;
    public IFormBuilderSettingsItemViewModel SLT => _slt;
    public IFormBuilderSettingsItemViewModel AvailableFromSlt => _availableFromSlt;
    public IFormBuilderSettingsItemViewModel InTransit => _inTransit;
    public IFormBuilderSettingsItemViewModel PriceLevelA => _priceLevelA;
    public IFormBuilderSettingsItemViewModel PriceLevelB => _priceLevelB;
    public IFormBuilderSettingsItemViewModel PriceLevelC => _priceLevelC;
    public IFormBuilderSettingsItemViewModel AvgPrice => _avgPrice;
    public IFormBuilderSettingsItemViewModel LastCost => _lastCost;
    public IFormBuilderSettingsItemViewModel LastLandedCost => _lastLandedCost;
    public IFormBuilderSettingsItemViewModel Total => _total;
    public IFormBuilderSettingsItemViewModel AvgCOGS => _avgCOGS;
    public IFormBuilderSettingsItemViewModel LandedCost => _landedCost;
    public IFormBuilderSettingsItemViewModel TotalCost => _totalCost;
    public IFormBuilderSettingsItemViewModel MSRP => _msrp;
    public IFormBuilderSettingsItemViewModel Percent => _percent;
    public IFormBuilderSettingsItemViewModel InvValue => _invValue;
    public IFormBuilderSettingsItemViewModel Orderable => _orderable;
    public IFormBuilderSettingsItemViewModel Channel => _channel;
    public IFormBuilderSettingsItemViewModel LotNumber => _lotNumber;

    /// <summary>
    /// Exposes the same list instance. Callers that change it also change what the custom field
    /// marker logic sees.
    /// </summary>
    public List<IFormBuilderSettingsItemViewModel> AllFields => _allFields;

    /// <summary>
    /// The list must be created before the first CreateViewModel call, because each call appends to
    /// it. The order of the calls below sets the order of AllFields, and so which column
    /// GetPutCustomFieldAfterColumnName finds first.
    /// </summary>
    public override async Task Initialize()
    {
        AllFields = new List<IFormBuilderSettingsItemViewModel>();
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
    /// Pushes each field's stored settings into its child. Initialize must have run first, because
    /// the children are dereferenced without null checks. The model and each child must be
    /// non-null, and a null field model is passed on as is.
    /// </summary>
    public override void SetModel(ItemListFormBuilderSettingsModel model)
    {
        base.SetModel(model);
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
    /// Inverse of SetModel. A new model is built from the children, and any child that was never
    /// created yields null instead of an exception.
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
    /// Keeps the custom field marker on at most one column. The chosen field has the flag set
    /// directly on its Model. Every other field is cleared through UpdatePutCustomFieldAfter.
    /// </summary>
    public void RaisePutCustomFieldAfter(IFormBuilderSettingsItemViewModel model)
    {
        foreach (var field in AllFields)
        {
            // This is a reference comparison. Only the exact child instance held in AllFields
            // counts as the chosen field.
            if (field == model)
            {
                // The flag is written straight to the model instead of going through
                // UpdatePutCustomFieldAfter. The chosen field is presumably the one that raised
                // this call, so going through the update method could trigger it again. This line
                // also assumes the chosen field's Model is not null.
                field.Model.PutCustomFieldAfter = true;
            }
            else
            {
                field.UpdatePutCustomFieldAfter(false);
            }
        }
    }

    /// <summary>
    /// Returns the display name of the first flagged column in AllFields order. It returns null
    /// when the list is missing, when no column is flagged, or when the flagged column has no
    /// display name.
    /// </summary>
    public string GetPutCustomFieldAfterColumnName()
    {
        return AllFields?.FirstOrDefault(x => x.PutCustomFieldAfter)?.DisplayName;
    }

    /// <summary>
    /// Override used by Initialize. It links each child to this parent before initializing it, so
    /// the child can report the custom field choice back here. It then records the child in
    /// AllFields.
    /// </summary>
    protected override async Task<FormBuilderSettingsItemViewModel> CreateViewModel()
    {
        // The child is resolved from the container as the concrete type. This is needed because
        // ParentViewModel is set on it below.
        var itemViewModel = DependencyLocatorBase.Resolve<FormBuilderSettingsItemViewModel>();
        itemViewModel.ParentViewModel = this;
        await itemViewModel.Initialize();
        // The child is added only after Initialize completes. If Initialize throws, the child
        // never appears in AllFields.
        AllFields.Add(itemViewModel);
        return itemViewModel;
    }
}
