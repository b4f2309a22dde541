/*
 * Defines the contract for each item selector step view model. A step is filled from a
 * configuration master step through one of the Map overloads. It exposes its values and selection
 * state to its parent ItemSelectorViewModel and reports changes through the property-change
 * methods.
 */
using System.Collections.ObjectModel;
using OMS.Domain.Models.Item;
using OMS.Measurements.Models.ItemSelector;
using OMS.Models.Shared.Base.ItemSelector;
using OMS.Models.Shared.Item.Dimensions;
using System.Linq.Expressions;
using MireDex.Client.Commands;
using OMS.Shared.Common.Enums.Measurements;
using OMS.Models.Shared.Item;

namespace OMS.Measurements.ViewModels
{
    public interface IItemStepViewModelBase
    {
        ItemSelectorViewModel? ParentViewModel { get; set; }

        ConfigurationMasterStepType StepType { get; }

        long? GeneralStepId { get; set; }

        /// <summary>
        /// The step's name, which the steps navigator shows with its picks.
        /// </summary>
        string? Name { get; }

        string? SelectedValueNames { get; }

        bool IsLastItem { get; }

        bool Required { get; set; }

        bool CanAdd { get; }

        bool HasSelectedItems { get; }

        ObservableCollection<ItemStepValueViewModel<IStepValue>> Values { get; set; }

        long? SelectedItemSetId { get; set; }

        string? EnumName { get; }

        /// <summary>
        /// Fills the step from a step model and a list of any step value type, such as dimension
        /// values.
        /// </summary>
        void Map<T>(ConfigurationMasterStepModel step, IList<T>? dimensionDimensionValues) where T : IStepValue;

        /// <summary>
        /// Fills the step from an item variation contract instead of a value list.
        /// </summary>
        void Map(ConfigurationMasterStepModel step, ItemVariationContract model);

        void UnselectAll();

        Task Initialize();

        void RaisePropertyChanged();

        void RaisePropertyChanged<T>(Expression<Func<T>> property, bool skipCanExecuteRaise = false,
            bool forceImmediateExecute = true);

        void SelectionChanged();

        void SelectRight();

        /// <summary>
        /// Receives the steps that come before this one and returns its result asynchronously as a
        /// bool.
        /// </summary>
        Task<bool> CheckValues(IList<IItemStepViewModelBase> prevSteps);

        DelegateCommand ClearSelectedValueCommand { get; }

    }
}
