/*
 * Declares the assembly order settings. It holds a single PrintBoxLabel item, a settable
 * ParentViewModel of type IFormBuilderSettingsViewModel, Initialize, and the
 * AssemblyOrderFormBuilderSettingsModel get and set pair.
 */
using System.Threading.Tasks;

using OMS.Models.Shared.Settings.FormBuilder.Types;

namespace OMS.ViewModels.Core.Settings.FormBuilder.Types
{
    public interface IAssemblyOrderFormBuilderSettingsViewModel
    {
        IFormBuilderSettingsViewModel ParentViewModel { get; set; }
        IFormBuilderSettingsItemViewModel PrintBoxLabel { get; set; }

        Task Initialize();

        AssemblyOrderFormBuilderSettingsModel GetModel();
        void SetModel(AssemblyOrderFormBuilderSettingsModel model);
    }
}
