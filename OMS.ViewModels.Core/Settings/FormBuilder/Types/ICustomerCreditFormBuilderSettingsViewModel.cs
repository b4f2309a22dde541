/*
 * Declares the customer credit form settings. It holds a settable ParentViewModel of type
 * IFormBuilderSettingsViewModel and twenty-three settings items, from Store through RestockingFee.
 * It also has an asynchronous Initialize, and GetModel and SetModel for
 * CustomerCreditFormBuilderSettingsModel.
 */
using System.Threading.Tasks;

using OMS.Models.Shared.Settings.FormBuilder.Types;

namespace OMS.ViewModels.Core.Settings.FormBuilder.Types
{
    public interface ICustomerCreditFormBuilderSettingsViewModel
    {
        /// <summary>
        /// The property is settable and nothing here requires it to be non-null, so implementations
        /// and callers decide when it gets assigned.
        /// </summary>
        IFormBuilderSettingsViewModel ParentViewModel { get; set; }
        IFormBuilderSettingsItemViewModel Store { get; set; }
        IFormBuilderSettingsItemViewModel AllocationStore { get; set; }
        IFormBuilderSettingsItemViewModel LineNumber { get; set; }
        IFormBuilderSettingsItemViewModel Area { get; set; }
        IFormBuilderSettingsItemViewModel ItemImage { get; set; }
        IFormBuilderSettingsItemViewModel Item { get; set; }
        IFormBuilderSettingsItemViewModel Description { get; set; }
        IFormBuilderSettingsItemViewModel Brand { get; set; }
        IFormBuilderSettingsItemViewModel Category { get; set; }
        IFormBuilderSettingsItemViewModel OriginalQty { get; set; }
        IFormBuilderSettingsItemViewModel PreviouslyReturned { get; set; }
        IFormBuilderSettingsItemViewModel ReturnQty { get; set; }
        IFormBuilderSettingsItemViewModel Damaged { get; set; }
        IFormBuilderSettingsItemViewModel UOM { get; set; }
        IFormBuilderSettingsItemViewModel ItemCost { get; set; }
        IFormBuilderSettingsItemViewModel TotalCost { get; set; }
        IFormBuilderSettingsItemViewModel LotNumber { get; set; }
        IFormBuilderSettingsItemViewModel Location { get; set; }
        IFormBuilderSettingsItemViewModel Price { get; set; }
        IFormBuilderSettingsItemViewModel Tax { get; set; }
        IFormBuilderSettingsItemViewModel Amount { get; set; }
        IFormBuilderSettingsItemViewModel Discount { get; set; }
        IFormBuilderSettingsItemViewModel RestockingFee { get; set; }

        /// <summary>
        /// Returns a Task, so a caller must await it to see completion and any exception it raises.
        /// </summary>
        Task Initialize();

        /// <summary>
        /// Only the return type is fixed here, so whether a fresh model comes back on each call
        /// depends on the implementation.
        /// </summary>
        CustomerCreditFormBuilderSettingsModel GetModel();
        /// <summary>
        /// Returns nothing, and the interface places no rule on null input, so that case is left to
        /// the implementation.
        /// </summary>
        void SetModel(CustomerCreditFormBuilderSettingsModel model);
    }
}
