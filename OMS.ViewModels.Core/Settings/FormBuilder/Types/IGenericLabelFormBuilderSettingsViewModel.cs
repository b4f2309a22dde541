/*
 * Declares the generic label settings: PackagingName and LocationTag items, an asynchronous
 * Initialize, and GetModel and SetModel for GenericLabelFormBuilderSettingsModel.
 */
using System.Threading.Tasks;

using OMS.Models.Shared.Settings.FormBuilder.Types;

namespace OMS.ViewModels.Core.Settings.FormBuilder.Types
{
    public interface IGenericLabelFormBuilderSettingsViewModel
    {
        IFormBuilderSettingsItemViewModel PackagingName { get; set; }
        IFormBuilderSettingsItemViewModel LocationTag { get; set; }

        Task Initialize();

        GenericLabelFormBuilderSettingsModel GetModel();
        void SetModel(GenericLabelFormBuilderSettingsModel model);
    }
}
