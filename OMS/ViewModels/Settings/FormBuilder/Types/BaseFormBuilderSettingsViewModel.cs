/*
 * Serves as the shared base for the form builder settings view models. Each subclass builds one
 * item view model per form field in Initialize and packs their Models back into TModel in
 * GetModel. SetModel puts default items into empty slots of an incoming model. The protected
 * Create methods resolve an item view model from DependencyLocatorBase and await its Initialize
 * before returning it.
 */
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Settings.FormBuilder;
using OMS.Shared.Common.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Settings.FormBuilder;
using System.Threading.Tasks;

namespace OMS.ViewModels.Settings.FormBuilder.Types
{
    public abstract class BaseFormBuilderSettingsViewModel<TModel> : NotificationObject
    {
        #region Methods

        public abstract TModel GetModel();

        public abstract Task Initialize();

        /// <summary>
        /// Reflects over the public properties of the model's runtime type, so model must not be
        /// null. It looks for properties whose type is FormBuilderSettingsItemModel or assignable
        /// to it and that currently hold null. Each one gets a new FormBuilderSettingsItemModel
        /// whose DisplayName comes from AttributeHelper.GetDisplayName. If that name is null or
        /// empty, the property stays null. Properties that already hold a value are left alone.
        /// </summary>
        public virtual void SetModel(TModel model)
        {
            foreach (var item in model.GetType().GetProperties())
            {
                if (typeof(FormBuilderSettingsItemModel).IsAssignableFrom(item.PropertyType))
                {
                    if (item.GetValue(model) == null)
                    {
                        var title = AttributeHelper.GetDisplayName(item);

                        if (!string.IsNullOrEmpty(title))
                        {
                            item.SetValue(model, new FormBuilderSettingsItemModel() { DisplayName = title });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Virtual so a subclass can tie each item to itself before the item's Initialize runs, as
        /// the customer credit view model does.
        /// </summary>
        protected virtual async Task<FormBuilderSettingsItemViewModel> CreateViewModel()
        {
            var itemViewModel = DependencyLocatorBase.Resolve<FormBuilderSettingsItemViewModel>();
            await itemViewModel.Initialize();

            return itemViewModel;
        }

        /// <summary>
        /// Takes the same resolve-then-initialize steps as CreateViewModel, but for the case label
        /// item type. It is not virtual, so a subclass cannot hook in here.
        /// </summary>
        protected async Task<FormBuilderCaseLabelSettingsItemViewModel> CreateCaseLabelViewModel()
        {
            var itemViewModel = DependencyLocatorBase.Resolve<FormBuilderCaseLabelSettingsItemViewModel>();
            await itemViewModel.Initialize();

            return itemViewModel;
        }

        protected async Task<FormBuilderPalletLabelSettingsItemViewModel> CreatePalletLabelViewModel()
        {
            var itemViewModel = DependencyLocatorBase.Resolve<FormBuilderPalletLabelSettingsItemViewModel>();
            await itemViewModel.Initialize();

            return itemViewModel;
        }
        #endregion
    }
}
