using OMS.ViewModels.Core.Settings.FormBuilder;
using System.Threading.Tasks;

namespace OMS.ViewModels.Core.Managers
{
    public interface IFormBuilderSettingsManager
    {
        IFormBuilderSettingsViewModel FormBuilderSettingsViewModel { get; set; }
        Task Initialize();

        bool ResolveIsRequired(string propertyPath);

        /// <summary>
        /// The form builder settings, loaded first when they are not yet.
        /// </summary>
        Task<IFormBuilderSettingsViewModel> GetFormBuildersAsync();

        /// <summary>
        /// The form builder settings of one form.
        /// </summary>
        Task<object> GetBuildSetting(FormBuilderSettingsType type);

        /// <summary>
        /// Stores the loaded form builder settings on the server.
        /// </summary>
        void SaveSettings();
    }
}
