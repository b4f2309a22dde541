using System.Threading.Tasks;
using OMS.Utils.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Settings.FormBuilder;

namespace OMS.Managers.Settings
{
    /// <summary>
    /// Answers whether a form field is required by reading a boolean from the form-builder settings
    /// view model.
    /// </summary>
    public class FormBuilderSettingsManager : IFormBuilderSettingsManager
    {
        public FormBuilderSettingsManager()
        {
        }

        public IFormBuilderSettingsViewModel FormBuilderSettingsViewModel { get; set; }

        /// <summary>
        /// Resolves the view model only when none was assigned, so a model set beforehand is kept
        /// and only initialized.
        /// </summary>
        public async Task Initialize()
        {
            if (FormBuilderSettingsViewModel == null)
            {
                FormBuilderSettingsViewModel = DependencyLocatorBase.Resolve<IFormBuilderSettingsViewModel>();
            }

            await FormBuilderSettingsViewModel.Initialize();
        }

        /// <summary>
        /// propertyPath is a nested property path into the settings view model, and the value found
        /// there must be a bool.
        /// </summary>
        public async Task<IFormBuilderSettingsViewModel> GetFormBuildersAsync()
        {
            if (FormBuilderSettingsViewModel == null)
            {
                await Initialize();
            }

            return FormBuilderSettingsViewModel;
        }

        /// <summary>
        /// Stores the loaded form builder settings (with the changes made to them since they were
        /// loaded) on the server, without waiting for the answer; nothing is stored while none
        /// are loaded.
        /// </summary>
        public void SaveSettings()
        {
            if (FormBuilderSettingsViewModel is not OMS.ViewModels.Core.Base.EditViewModel<OMS.Models.Shared.Settings.FormBuilder.FormBuilderSettingsModel> { Model: { } model })
            {
                return;
            }

            _ = DependencyLocatorBase.Resolve<OMS.Utils.ISettingsService>().SaveFormBuilderSettings(model);
        }

        public bool ResolveIsRequired(string propertyPath)
        {
            return MemberHelper.GetNestedPropertyValue<bool>(propertyPath, FormBuilderSettingsViewModel);
        }

        /// <summary>
        /// The settings of the given form from the loaded form builder settings, loading them first
        /// when they are not loaded yet.
        /// </summary>
        public async Task<object> GetBuildSetting(FormBuilderSettingsType type)
        {
            if (FormBuilderSettingsViewModel == null)
            {
                await Initialize();
            }

            return type switch
            {
                FormBuilderSettingsType.PurchaseOrder => FormBuilderSettingsViewModel?.PurchaseOrder,
                _ => null
            };
        }
    }
}
