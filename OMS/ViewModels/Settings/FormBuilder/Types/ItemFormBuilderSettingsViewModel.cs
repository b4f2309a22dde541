/*
 * Keeps the settings for each field of the item detail form in its own child view model and turns
 * them into one settings model. Initialize fills all fourteen child slots by awaiting the
 * inherited CreateViewModel once per slot. GetModel later copies each slot's Model into the
 * matching property of a new ItemFormBuilderSettingsModel. The slots are the only state the two
 * methods share, so GetModel reflects whichever children are assigned when it runs, including any
 * that a caller swapped in through the public setters.
 */
using OMS.Models.Shared.Settings.FormBuilder.Types;
using OMS.ViewModels.Core.Settings.FormBuilder;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;
using System.Threading.Tasks;

namespace OMS.ViewModels.Settings.FormBuilder.Types;

/// <summary>
/// View model for the item detail form settings. It holds one settings child per item field and
/// maps them into an ItemFormBuilderSettingsModel.
/// </summary>
public class ItemFormBuilderSettingsViewModel : BaseFormBuilderSettingsViewModel<ItemFormBuilderSettingsModel>, IItemFormBuilderSettingsViewModel
{
    /// <summary>
    /// Each backing field stays null until Initialize assigns it. Nothing else in this class writes
    /// them, apart from the public setters below.
    /// </summary>
    private IFormBuilderSettingsItemViewModel _unitsPerCase;
    private IFormBuilderSettingsItemViewModel _numOfCases;
    private IFormBuilderSettingsItemViewModel _cartonWeight;
    private IFormBuilderSettingsItemViewModel _casePerPallet;
    private IFormBuilderSettingsItemViewModel _numOfPallets;
    private IFormBuilderSettingsItemViewModel _weightPerPallet;
    private IFormBuilderSettingsItemViewModel _sqFtPerCase;
    private IFormBuilderSettingsItemViewModel _sqFtPerPallet;
    private IFormBuilderSettingsItemViewModel _piecesPerUnit;
    private IFormBuilderSettingsItemViewModel _piecesQty;
    private IFormBuilderSettingsItemViewModel _ratePerPiece;
    private IFormBuilderSettingsItemViewModel _uomSet;
    private IFormBuilderSettingsItemViewModel _lowestCaseUom;
    private IFormBuilderSettingsItemViewModel _lowestQtyInCaseUom;


    /// <summary>
    /// These setters only store the reference and raise no notification. Replacing a child here
    /// changes what GetModel reads, but it does not update any view already bound to the old child.
    /// </summary>
    public IFormBuilderSettingsItemViewModel UnitsPerCase { get => _unitsPerCase; set => _unitsPerCase = value; }
    public IFormBuilderSettingsItemViewModel NumOfCases { get => _numOfCases; set => _numOfCases = value; }
    public IFormBuilderSettingsItemViewModel CartonWeight { get => _cartonWeight; set => _cartonWeight = value; }
    public IFormBuilderSettingsItemViewModel CasePerPallet { get => _casePerPallet; set => _casePerPallet = value; }
    public IFormBuilderSettingsItemViewModel NumOfPallets { get => _numOfPallets; set => _numOfPallets = value; }
    public IFormBuilderSettingsItemViewModel WeightPerPallet { get => _weightPerPallet; set => _weightPerPallet = value; }
    public IFormBuilderSettingsItemViewModel SqFtPerCase { get => _sqFtPerCase; set => _sqFtPerCase = value; }
    public IFormBuilderSettingsItemViewModel SqFtPerPallet { get => _sqFtPerPallet; set => _sqFtPerPallet = value; }
    public IFormBuilderSettingsItemViewModel PiecesPerUnit { get => _piecesPerUnit; set => _piecesPerUnit = value; }
    public IFormBuilderSettingsItemViewModel PiecesQty { get => _piecesQty; set => _piecesQty = value; }
    public IFormBuilderSettingsItemViewModel RatePerPiece { get => _ratePerPiece; set => _ratePerPiece = value; }
    public IFormBuilderSettingsItemViewModel UomSet { get => _uomSet; set => _uomSet = value; }
    public IFormBuilderSettingsItemViewModel LowestCaseUom { get => _lowestCaseUom; set => _lowestCaseUom = value; }
    public IFormBuilderSettingsItemViewModel LowestQtyInCaseUom { get => _lowestQtyInCaseUom; set => _lowestQtyInCaseUom = value; }

    /// <summary>
    /// Creates one child view model per field. Each await finishes before the next starts, so the
    /// children are built one at a time in declaration order.
    /// </summary>
    public override async Task Initialize()
    {
        // If any CreateViewModel call throws, the assignments after it never run. For example, a
        // failure on the third call leaves CartonWeight and the eleven slots after it null, and
        // GetModel then returns null for those twelve properties.
        UnitsPerCase = await CreateViewModel();
        NumOfCases = await CreateViewModel();
        CartonWeight = await CreateViewModel();
        CasePerPallet = await CreateViewModel();
        NumOfPallets = await CreateViewModel();
        WeightPerPallet = await CreateViewModel();
        SqFtPerCase = await CreateViewModel();
        SqFtPerPallet = await CreateViewModel();
        PiecesPerUnit = await CreateViewModel();
        PiecesQty = await CreateViewModel();
        RatePerPiece = await CreateViewModel();
        UomSet = await CreateViewModel();
        LowestCaseUom = await CreateViewModel();
        LowestQtyInCaseUom = await CreateViewModel();
    }

    /// <summary>
    /// Builds a new model from the children's current Model values. A child that was never created,
    /// for example before Initialize, gives null for its field rather than throwing.
    /// </summary>
    public override ItemFormBuilderSettingsModel GetModel()
    {
        // Each call creates a new ItemFormBuilderSettingsModel, so two calls give two separate
        // instances. Each property is paired with the child of the same name, so a new field needs
        // its own slot here, in Initialize, and in the field list.
        return new ItemFormBuilderSettingsModel()
        {
            UnitsPerCase = UnitsPerCase?.Model,
            NumOfCases = NumOfCases?.Model,
            CartonWeight = CartonWeight?.Model,
            CasePerPallet = CasePerPallet?.Model,
            NumOfPallets = NumOfPallets?.Model,
            WeightPerPallet = WeightPerPallet?.Model,
            SqFtPerCase = SqFtPerCase?.Model,
            SqFtPerPallet = SqFtPerPallet?.Model,
            PiecesPerUnit = PiecesPerUnit?.Model,
            PiecesQty = PiecesQty?.Model,
            RatePerPiece = RatePerPiece?.Model,
            UomSet = UomSet?.Model,
            LowestCaseUom = LowestCaseUom?.Model,
            LowestQtyInCaseUom = LowestQtyInCaseUom?.Model,
        };
    }

}
