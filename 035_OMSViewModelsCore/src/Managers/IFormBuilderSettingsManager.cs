using OMS.ViewModels.Core.Settings.FormBuilder;
using System.Threading.Tasks;

namespace OMS.ViewModels.Core.Managers
{
    public interface IFormBuilderSettingsManager
    {
        IFormBuilderSettingsViewModel FormBuilderSettingsViewModel { get; set; }
        Task Initialize();

        bool ResolveIsRequired(string propertyPath);
    }
}
