/*
 * Declares the settings for a work order form. It holds five settings items, an asynchronous
 * Initialize, and GetModel and SetModel for WorkOrderFormBuilderSettingsModel, and sits directly
 * in the FormBuilder namespace rather than in Types.
 */
using System.Threading.Tasks;

using OMS.Models.Shared.Settings.FormBuilder.Types;

namespace OMS.ViewModels.Core.Settings.FormBuilder
{
    public interface IWorkOrderFormBuilderSettingsViewModel
    {
        IFormBuilderSettingsItemViewModel BillOfMaterials { get; set; }
        IFormBuilderSettingsItemViewModel InventoryItems { get; set; }
        IFormBuilderSettingsItemViewModel NonInventoryItems { get; set; }
        IFormBuilderSettingsItemViewModel ServiceItems { get; set; }
        IFormBuilderSettingsItemViewModel AssemblyItems { get; set; }

        Task Initialize();

        WorkOrderFormBuilderSettingsModel GetModel();
        void SetModel(WorkOrderFormBuilderSettingsModel model);
    }
}
