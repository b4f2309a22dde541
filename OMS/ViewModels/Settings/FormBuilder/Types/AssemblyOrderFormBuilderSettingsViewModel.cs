/*
 * Holds the assembly order form builder settings, which consist of a single item view model,
 * PrintBoxLabel. Initialize fills it through the base class's CreateViewModel, and GetModel copies
 * that item's Model into a new AssemblyOrderFormBuilderSettingsModel. ParentViewModel is kept in a
 * WeakReferenceEx wrapper and is not passed to the item.
 */
using OMS.Models.Shared.Settings.FormBuilder.Types;
using OMS.Shared.Common;
using OMS.ViewModels.Core.Settings.FormBuilder;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;
using System.Threading.Tasks;

namespace OMS.ViewModels.Settings.FormBuilder.Types
{
    public class AssemblyOrderFormBuilderSettingsViewModel : BaseFormBuilderSettingsViewModel<AssemblyOrderFormBuilderSettingsModel>, IAssemblyOrderFormBuilderSettingsViewModel
    {
        #region Members

        private IFormBuilderSettingsItemViewModel _printBoxLabel;

        /// <summary>
        /// Stays null until ParentViewModel is first set, so until then the getter returns null;
        /// each set replaces it with a new wrapper.
        /// </summary>
        private WeakReferenceEx<IFormBuilderSettingsViewModel> _parentViewModel;
        #endregion

        #region Properties

        public IFormBuilderSettingsViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<IFormBuilderSettingsViewModel>(value);
        }

        public IFormBuilderSettingsItemViewModel PrintBoxLabel
        {
            get => _printBoxLabel;
            set => _printBoxLabel = value;
        }

        #endregion

        #region Methods

        public override async Task Initialize()
        {
            PrintBoxLabel = await CreateViewModel();
        }

        public override AssemblyOrderFormBuilderSettingsModel GetModel()
        {
            // Every read uses ?., so calling this before Initialize gives a model whose
            // PrintBoxLabel is null instead of throwing.
            return new AssemblyOrderFormBuilderSettingsModel()
            {
                PrintBoxLabel = PrintBoxLabel?.Model,
            };
        }
        #endregion
    }
}
