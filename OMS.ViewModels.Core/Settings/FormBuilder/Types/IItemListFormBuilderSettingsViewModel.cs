/*
 * Declares the item list settings, the largest set shown. It holds forty-five settings items, from
 * SKU through LotNumber, an asynchronous Initialize, and GetModel and SetModel for
 * ItemListFormBuilderSettingsModel. It is the only interface here that inherits another. Because
 * it extends IFormBuilderGroupParentViewModel, every implementation must also provide
 * RaisePutCustomFieldAfter and GetPutCustomFieldAfterColumnName.
 */
using System.Threading.Tasks;

using OMS.Models.Shared.Settings.FormBuilder.Types;

namespace OMS.ViewModels.Core.Settings.FormBuilder.Types
{
    /// <summary>
    /// Inheriting IFormBuilderGroupParentViewModel means a reference of this type can be passed
    /// wherever that parent type is expected, with no cast needed.
    /// </summary>
    public interface IItemListFormBuilderSettingsViewModel : IFormBuilderGroupParentViewModel
    {
        IFormBuilderSettingsItemViewModel SKU { get; set; }
        IFormBuilderSettingsItemViewModel ItemImage { get; set; }
        IFormBuilderSettingsItemViewModel Name { get; set; }
        IFormBuilderSettingsItemViewModel Description { get; set; }
        IFormBuilderSettingsItemViewModel MPNumber { get; set; }
        IFormBuilderSettingsItemViewModel ItemClass { get; set; }
        IFormBuilderSettingsItemViewModel Department { get; set; }
        IFormBuilderSettingsItemViewModel Category { get; set; }
        IFormBuilderSettingsItemViewModel Brand { get; set; }
        IFormBuilderSettingsItemViewModel SafetyStock { get; set; }
        IFormBuilderSettingsItemViewModel Dropship { get; set; }
        IFormBuilderSettingsItemViewModel Received { get; set; }
        /// <summary>
        /// The stock and quantity items that follow are separate settings items, and the interface
        /// enforces no relation among them.
        /// </summary>
        IFormBuilderSettingsItemViewModel SoldQty { get; set; }
        IFormBuilderSettingsItemViewModel InStock { get; set; }
        IFormBuilderSettingsItemViewModel NegativeStock { get; set; }
        IFormBuilderSettingsItemViewModel Allocated { get; set; }
        IFormBuilderSettingsItemViewModel Available { get; set; }
        IFormBuilderSettingsItemViewModel NotReserved { get; set; }
        IFormBuilderSettingsItemViewModel SoDraftQty { get; set; }
        IFormBuilderSettingsItemViewModel InProduction { get; set; }
        IFormBuilderSettingsItemViewModel PendingProduction { get; set; }
        IFormBuilderSettingsItemViewModel ProducedQty { get; set; }
        IFormBuilderSettingsItemViewModel DateCreated { get; set; }
        IFormBuilderSettingsItemViewModel UmPc { get; set; }
        IFormBuilderSettingsItemViewModel IncomingPO { get; set; }
        IFormBuilderSettingsItemViewModel AvailableFromIncomingPO { get; set; }
        IFormBuilderSettingsItemViewModel SLT { get; set; }
        IFormBuilderSettingsItemViewModel AvailableFromSlt { get; set; }
        IFormBuilderSettingsItemViewModel InTransit { get; set; }
        /// <summary>
        /// PriceLevelA to PriceLevelC share their names with items in the item edit settings, but
        /// they are distinct properties of this contract.
        /// </summary>
        IFormBuilderSettingsItemViewModel PriceLevelA { get; set; }
        IFormBuilderSettingsItemViewModel PriceLevelB { get; set; }
        IFormBuilderSettingsItemViewModel PriceLevelC { get; set; }
        IFormBuilderSettingsItemViewModel AvgPrice { get; set; }
        IFormBuilderSettingsItemViewModel LastCost { get; set; }
        IFormBuilderSettingsItemViewModel LastLandedCost { get; set; }
        IFormBuilderSettingsItemViewModel Total { get; set; }
        IFormBuilderSettingsItemViewModel AvgCOGS { get; set; }
        IFormBuilderSettingsItemViewModel LandedCost { get; set; }
        IFormBuilderSettingsItemViewModel TotalCost { get; set; }
        IFormBuilderSettingsItemViewModel MSRP { get; set; }
        IFormBuilderSettingsItemViewModel Percent { get; set; }
        IFormBuilderSettingsItemViewModel InvValue { get; set; }
        IFormBuilderSettingsItemViewModel Orderable { get; set; }
        IFormBuilderSettingsItemViewModel Channel { get; set; }
        IFormBuilderSettingsItemViewModel LotNumber { get; set; }

        /// <summary>
        /// Returns a Task, so a caller must await it to see completion and any exception it raises.
        /// </summary>
        Task Initialize();

        /// <summary>
        /// Only the return type is fixed, so whether each call builds a fresh model is left to the
        /// implementation.
        /// </summary>
        ItemListFormBuilderSettingsModel GetModel();
        /// <summary>
        /// Returns nothing and places no rule on null input, so that case belongs to the
        /// implementation.
        /// </summary>
        void SetModel(ItemListFormBuilderSettingsModel model);
    }
}
