using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.ViewModels;
using MireDex.Client.Utils;
using OMS.Shared.Common;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Core.Navigation;
using MireDex.Client.Commands;
using OMS.ViewModels.Core.Attributes;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.Filters;
using OMS.Core.Managers;
using OMS.Models.Shared.Filter;
using OMS.Utils;
using System.Linq.Expressions;
using OMS.Measurements.Models.Navigation;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base.Filter;
using OMS.Domain.Models.Measurements;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Measurements;
using OMS.Shared.Common.Models;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.Base;
using OMS.Remote.Services.Item;
using OMS.Utils.Helpers.Messenger;
using OMS.Core.Base.Events;
using OMS.UnitOfMeasure.Models;
using OMS.Models.Shared;

namespace OMS.Measurements.ViewModels.DoorMeasurementItems
{
    /// <summary>
    /// The view model representing a door measurement item.
    /// </summary>
    public class DoorMeasurementItemViewModel : EditViewModel<DoorMeasurementItemModel>, ISelectableItemViewModel
    {
        #region Constants

        /// <summary>
        /// The requirements tab name.
        /// </summary>
        public const string RequirementsTab = "Requirements Tab";
        #endregion

        #region Private members
        /// <summary>
        /// Held weakly so this item does not keep its parent list alive. ParentViewModel returns
        /// null once the parent has been collected, so callers have to allow for null.
        /// </summary>
        private WeakReferenceEx<DoorMeasurementItemsViewModel> _parentViewModel;
        private readonly UnitOfMeasureManager _unitOfMeasureManager;
        private readonly ItemService _itemService;
        private bool _selected;
        /// <summary>
        /// These collections stay null until the first search runs. Each one is replaced when a
        /// search starts over at Skip 0, and appended to on later pages.
        /// </summary>
        private ObservableRangeCollection<ItemSetShortDto> _items;
        private ObservableRangeCollection<UnitOfMeasureDto> _widthUnitOfMeasuresSets;
        private ObservableRangeCollection<UnitOfMeasureDto> _heightUnitOfMeasuresSets;
        private ObservableRangeCollection<UnitOfMeasureDto> _jamUnitOfMeasuresSets;
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DoorMeasurementItemViewModel"/> class.
        /// </summary>
        /// <param name="validationManager">The validation manager.</param>
        /// <param name="viewParams">The view params.</param>
        /// <param name="navigationManager">The navigation manager.</param>
        /// <param name="messenger">The messenger.</param>
        /// <param name="unitOfMeasureManager"> UnitOfMeasure manager</param>
        public DoorMeasurementItemViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger,
            UnitOfMeasureManager unitOfMeasureManager, ItemService itemService)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _unitOfMeasureManager = unitOfMeasureManager;
            _itemService = itemService;
        }
        #endregion

        #region Commands

        /// <summary>
        /// Gets the search item by name command.
        /// </summary>
        /// <value>
        /// The search item by name command.
        /// </value>
        public AsyncDelegateCommand<SearchFilterModel> SearchItemsByNameCommand
        {
            // Loads configured item sets page by page. The bool result reports whether the page
            // returned any rows.
            get { return GetAsyncCommand(() => SearchItemsByNameCommand, SearchItemsByName); }
        }

        /// <summary>
        /// Gets the search by item height name command.
        /// </summary>
        /// <value>
        /// The search by item height name command.
        /// </value>
        public AsyncDelegateCommand<SearchFilterModel> SearchHeightUnitsOfMeasureCommand
        {
            // Height units come only from the unit set configured for the selected item set. With
            // no set selected, the list is empty.
            get { return GetAsyncCommand(() => SearchHeightUnitsOfMeasureCommand, SearchHeightUom); }

        }

        /// <summary>
        /// Gets the search by item width name command.
        /// </summary>
        /// <value>
        /// The search by item width name command.
        /// </value>
        public AsyncDelegateCommand<SearchFilterModel> SearchWidthUnitsOfMeasureCommand
        {
            get { return GetAsyncCommand(() => SearchWidthUnitsOfMeasureCommand, SearchWidthUom); }

        }

        /// <summary>
        /// Gets the search by item Jam name command.
        /// </summary>
        /// <value>
        /// The search by item Jam name command.
        /// </value>
        public AsyncDelegateCommand<SearchFilterModel> SearchJamUnitsOfMeasureCommand
        {
            get { return GetAsyncCommand(() => SearchJamUnitsOfMeasureCommand, SearchJamUom); }

        }

        /// <summary>
        /// Gets the command triggered when the label wants to be added.
        /// </summary>
        /// <value>Gets the AddLabelsCommand.</value>
        public DelegateCommand AddLabelsCommand
        {
            get
            {
                return GetCommand(() => AddLabelsCommand, AddLabels);
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Sets and gets the items.
        /// </summary>
        /// <value>Gets the items.</value>
        public ObservableRangeCollection<ItemSetShortDto> Items
        {
            get { return _items; }
            set { SetProperty(() => Items, ref _items, value); }
        }

        /// <summary>
        /// Sets and gets the width units of measure sets.
        /// </summary>
        /// <value>
        /// The width units of measure sets.
        /// </value>
        public ObservableRangeCollection<UnitOfMeasureDto> WidthUnitOfMeasuresSets
        {
            get { return _widthUnitOfMeasuresSets; }
            set { SetProperty(() => WidthUnitOfMeasuresSets, ref _widthUnitOfMeasuresSets, value); }
        }

        /// <summary>
        /// Sets and gets the height units of measure sets.
        /// </summary>
        /// <value>
        /// The height units of measure sets.
        /// </value>
        public ObservableRangeCollection<UnitOfMeasureDto> HeightUnitOfMeasuresSets
        {
            get { return _heightUnitOfMeasuresSets; }
            set { SetProperty(() => HeightUnitOfMeasuresSets, ref _heightUnitOfMeasuresSets, value); }
        }

        /// <summary>
        /// Sets and gets the Jam units of measure sets.
        /// </summary>
        /// <value>
        /// The Jam units of measure sets.
        /// </value>
        public ObservableRangeCollection<UnitOfMeasureDto> JamUnitOfMeasuresSets
        {
            get { return _jamUnitOfMeasuresSets; }
            set { SetProperty(() => JamUnitOfMeasuresSets, ref _jamUnitOfMeasuresSets, value); }
        }
        /// <summary>
        /// Sets or gets the selected item set.
        /// </summary>
        /// <value>
        /// Gets the selected item set.
        /// </value>
        public ItemSetShortDto SelectedItemSet
        {
            get
            {
                return Model.ItemSet;
            }

            set
            {
                // The follow-up work below runs only when the item set actually changes. Setting
                // the same set again skips defaulting, revalidation and the swing type rebuild.
                if (SetProperty(() => SelectedItemSet, () => Model.ItemSet, Model, value))
                {
                    if (SelectedItemSet != null)
                    {
                        // A newly chosen set fills only the missing sizes with 1, so the size
                        // rules pass right away. Values the user already entered are kept.
                        if (!Width.HasValue)
                        {
                            Width = 1;
                        }

                        if (!Height.HasValue)
                        {
                            Height = 1;
                        }

                        if (!Jam.HasValue)
                        {
                            Jam = 1;
                        }
                    }
                    else
                    {
                        // Clearing the set also clears every unit and deselects the line. An empty
                        // line therefore never stays selected or keeps units from an earlier set.
                        WidthSelectedUnitOfMeasure = null;
                        JamSelectedUnitOfMeasure = null;
                        HeightSelectedUnitOfMeasure = null;
                        Selected = false;
                    }

                    // Every size and unit is revalidated here. Their disable conditions (NotSizes
                    // and the ...NeedUnitOfMeasure flags) read SelectedItemSet, which has just
                    // changed.
                    Validate(() => HeightSelectedUnitOfMeasure);
                    Validate(() => WidthSelectedUnitOfMeasure);
                    Validate(() => JamSelectedUnitOfMeasure);
                    Validate(() => Jam);
                    Validate(() => Width);
                    Validate(() => Height);

                    // IsEmpty is computed from SelectedItemSet and has no setter, so its change
                    // must be raised by hand.
                    RaisePropertyChanged(() => IsEmpty, false, true);
                    // The allowed swings depend on the set's SupportInSwingDoor flag, so they are
                    // rebuilt on every set change.
                    InitSwingTypes();
                    ParentViewModel?.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="DoorMeasurementItemViewModel" /> is selected.
        /// </summary>
        /// <value><c>true</c> if selected; otherwise, <c>false</c>.</value>
        public virtual bool Selected
        {
            get
            {
                return _selected;
            }

            set
            {
                if (SetProperty(() => Selected, ref _selected, value))
                {
                    // Like the other parent calls, this one is skipped if the parent was never
                    // assigned or has been collected.
                    ParentViewModel?.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Sets or gets the Jam unit of measure.
        /// </summary>
        /// <value>The Jam unit of measure.</value>
        [RequiredRule(RuleGroup = RequirementsTab, IsDisableValidationProperty = nameof(NotJamNeedUnitOfMeasure))]
        public UnitOfMeasureDto JamSelectedUnitOfMeasure
        {
            get
            {
                return Model.JamUnitOfMeasureSetMeasure;
            }
            set
            {
                SetProperty(() => JamSelectedUnitOfMeasure, () => Model.JamUnitOfMeasureSetMeasure, Model, value);
            }
        }
        /// <summary>
        /// True turns the jam unit rule off. It returns false only when Jam has a value, a set is
        /// selected, and that set defines JamUnitOfMeasureSetId.
        /// </summary>
        public bool NotJamNeedUnitOfMeasure
        {
            get
            {
                if (Jam.HasValue)
                {
                    var set = SelectedItemSet;
                    if (set == null)
                        return true;

                    return !set.JamUnitOfMeasureSetId.HasValue;
                }

                return true;

            }
        }

        /// <summary>
        /// True turns the Width and Height required rules off. Sizes are required only once an item
        /// set is chosen.
        /// </summary>
        public bool NotSizes
        {
            get
            {
                return SelectedItemSet == null;
            }
        }

        /// <summary>
        /// Sets or gets the Jam.
        /// </summary>
        /// <value>
        /// The Jam.
        /// </value>
        public decimal? Jam
        {
            get
            {
                return Model.Jam;
            }
            set
            {
                // Whether the jam unit is needed depends on whether Jam has a value, so the unit
                // is revalidated after each real change.
                if (SetProperty(() => Jam, () => Model.Jam, Model, value))
                {
                    Validate(() => JamSelectedUnitOfMeasure);
                }
            }
        }

        /// <summary>
        /// Sets or gets the width unit of measure.
        /// </summary>
        /// <value>The width unit of measure.</value>
        [RequiredRule(RuleGroup = RequirementsTab, IsDisableValidationProperty = nameof(WidthJamNeedUnitOfMeasure))]
        public UnitOfMeasureDto WidthSelectedUnitOfMeasure
        {
            get
            {
                return Model.WidthUnitOfMeasureSetMeasure;
            }
            set
            {
                SetProperty(() => WidthSelectedUnitOfMeasure, () => Model.WidthUnitOfMeasureSetMeasure, Model, value);
            }
        }
        /// <summary>
        /// Controls the width unit rule in the same way NotJamNeedUnitOfMeasure controls the jam
        /// unit. It is true unless Width has a value and the set defines WidthUnitOfMeasureSetId.
        /// </summary>
        public bool WidthJamNeedUnitOfMeasure
        {
            get
            {
                if (Width.HasValue)
                {
                    var set = SelectedItemSet;
                    if (set == null)
                        return true;

                    return !set.WidthUnitOfMeasureSetId.HasValue;
                }

                return true;
            }
        }

        /// <summary>
        /// Sets or gets the width.
        /// </summary>
        /// <value>
        /// The width.
        /// </value>
        [RequiredRule(RuleGroup = RequirementsTab, IsDisableValidationProperty = nameof(NotSizes))]
        public decimal? Width
        {
            get
            {
                return Model.Width;
            }
            set
            {
                // Revalidates the width unit, because WidthJamNeedUnitOfMeasure depends on
                // Width.HasValue.
                if (SetProperty(() => Width, () => Model.Width, Model, value))
                {
                    Validate(() => WidthSelectedUnitOfMeasure);
                }
            }
        }

        /// <summary>
        /// Sets or gets the Height unit of measure.
        /// </summary>
        /// <value>The Height unit of measure.</value>
        [RequiredRule(RuleGroup = RequirementsTab, IsDisableValidationProperty = nameof(HeightJamNeedUnitOfMeasure))]
        public UnitOfMeasureDto HeightSelectedUnitOfMeasure
        {
            get
            {
                return Model.HeightUnitOfMeasureSetMeasure;
            }
            set
            {
                SetProperty(() => HeightSelectedUnitOfMeasure, () => Model.HeightUnitOfMeasureSetMeasure, Model, value);
            }
        }
        /// <summary>
        /// Controls the height unit rule in the same way. It is true unless Height has a value and
        /// the set defines HeightUnitOfMeasureSetId.
        /// </summary>
        public bool HeightJamNeedUnitOfMeasure
        {
            get
            {
                if (Height.HasValue)
                {
                    var set = SelectedItemSet;
                    if (set == null)
                        return true;

                    return !set.HeightUnitOfMeasureSetId.HasValue;
                }

                return true;
            }
        }

        /// <summary>
        /// Sets or gets the Height.
        /// </summary>
        /// <value>
        /// The Height.
        /// </value>
        [RequiredRule(RuleGroup = RequirementsTab, IsDisableValidationProperty = nameof(NotSizes))]
        public decimal? Height
        {
            get
            {
                return Model.Height;
            }
            set
            {
                // Revalidates the height unit, because HeightJamNeedUnitOfMeasure depends on
                // Height.HasValue.
                if (SetProperty(() => Height, () => Model.Height, Model, value))
                {
                    Validate(() => HeightSelectedUnitOfMeasure);
                }
            }
        }

        /// <summary>
        /// Sets or gets the labels.
        /// </summary>
        /// <value>Gets the labels.</value>
        public IList<LabelDto> Labels
        {
            get
            {
                return Model.Labels;
            }
            set
            {
                SetProperty(() => Labels, () => Model.Labels, Model, value);
            }
        }


        /// <summary>
        /// Gets the labels as a string.
        /// </summary>
        /// <value>Gets the labels as a string.</value>
        public string LabelsString
        {
            get
            {
                // Returns an empty string for null or empty labels. Otherwise it returns names
                // joined by a comma and a space, for example "A, B".
                if (Labels == null || Labels.Count == 0)
                {
                    return string.Empty;
                }
                return string.Join(", ", Labels.Select(x => x.Name));
            }
        }

        /// <summary>
        /// Sets or gets the tag.
        /// </summary>
        /// <value>Gets the tag.</value>
        public string Tag
        {
            get
            {
                return Model.Tag;
            }
            set
            {
                SetProperty(() => Tag, () => Model.Tag, Model, value);
            }
        }

        /// <summary>
        /// Sets or gets the notes.
        /// </summary>
        /// <value>Gets the notes.</value>
        public string Notes
        {
            get
            {
                return Model.Notes;
            }
            set
            {
                SetProperty(() => Notes, () => Model.Notes, Model, value);
            }
        }

        /// <summary>
        /// Sets or gets the available swing types.
        /// </summary>
        /// <value>
        /// Gets the available swing types.
        /// </value>
        public List<SwingType> AvailableSwingTypes
        {
            get
            {
                return Model.AvailableSwingTypes;
            }
            set
            {
                SetProperty(() => AvailableSwingTypes, () => Model.AvailableSwingTypes, Model, value);
            }
        }

        /// <summary>
        /// Sets or gets the selected swing.
        /// </summary>
        /// <value>
        /// Gets the selected swing.
        /// </value>
        public SwingType? SelectedSwing
        {
            get
            {
                // SwingType.None is stored in the model to mean "no choice" and is shown to the
                // view as null. A null set from the view is stored back as None.
                if (Model.Swing != SwingType.None)
                {
                    return Model.Swing;
                }
                return null;
            }
            set
            {
                SetProperty(() => SelectedSwing, () => Model.Swing, Model, value ?? SwingType.None);
            }
        }

        /// <summary>
        /// Sets or gets the selected unit type.
        /// </summary>
        /// <value>
        /// Gets the selected unit type.
        /// </value>
        public UnitType? SelectedUnitType
        {
            get
            {
                // Works like SelectedSwing: UnitType.None in the model maps to null for the view,
                // and null maps back to None.
                if (Model.UnitType != UnitType.None)
                {
                    return Model.UnitType;
                }
                return null;
            }
            set
            {
                SetProperty(() => SelectedUnitType, () => Model.UnitType, Model, value ?? UnitType.None);
            }
        }

        /// <summary>
        /// Sets or gets the Parent view model.
        /// </summary>
        /// <value>Gets the parent view model.</value>
        public DoorMeasurementItemsViewModel ParentViewModel
        {
            get { return _parentViewModel?.Target; }
            // Each set wraps the value in a new weak reference. Assigning null leaves a reference
            // whose Target is null.
            set { _parentViewModel = new WeakReferenceEx<DoorMeasurementItemsViewModel>(value); }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is empty or not.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is empty; otherwise, <c>false</c>.
        /// </value>
        public bool IsEmpty
        {
            get { return SelectedItemSet == null; }
        }

        /// <summary>
        /// Sets or gets an error message.
        /// </summary>
        /// <value>Gets the error message.</value>
        public string ErrorMessage
        {
            get
            {
                return Model.ErrorMessage;
            }
            set
            {
                SetProperty(() => ErrorMessage, () => Model.ErrorMessage, Model, value);
            }
        }

        /// <summary>
        /// Sets or gets the status.
        /// </summary>
        /// <value>Gets the status.</value>
        public ResultStatus Status
        {
            get
            {
                return Model.Status;
            }
            set
            {
                SetProperty(() => Status, () => Model.Status, Model, value);
            }
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Sets the selection.
        /// </summary>
        /// <param name="value">if set to <c>true</c> [value].</param>
        public void SetSelection(bool value)
        {
            // Writes the field directly instead of going through Selected. This skips the
            // override's parent CanExecute refresh, which suits bulk selection driven by the
            // parent.
            _selected = value;
            RaisePropertyChanged(() => Selected, false, true);
        }

        public async Task<bool> SearchHeightUom(SearchFilterModel filter)
        {
            var result = await SearchUnitOfMeasures(filter, SelectedItemSet?.HeightUnitOfMeasureSetId, SelectedItemSet?.HeightDimensionId, SelectedItemSet?.Id);

            // Skip 0 means a new search, so the list is replaced. Any later page is appended to
            // the current list, which has to exist already from an earlier Skip 0 search.
            if (filter.Skip == 0)
            {
                // All three unit searches always return true, even when the page is empty. This
                // differs from SearchItemsByName, which reports whether rows came back.
                HeightUnitOfMeasuresSets = new ObservableRangeCollection<UnitOfMeasureDto>(result);
            }
            else
            {
                HeightUnitOfMeasuresSets.AddRange(result);
            }
            return true;
        }

        public async Task<bool> SearchWidthUom(SearchFilterModel filter)
        {
            var result = await SearchUnitOfMeasures(filter, SelectedItemSet?.WidthUnitOfMeasureSetId, SelectedItemSet?.WidthDimensionId, SelectedItemSet?.Id);

            if (filter.Skip == 0)
            {
                WidthUnitOfMeasuresSets = new ObservableRangeCollection<UnitOfMeasureDto>(result);
            }
            else
            {
                WidthUnitOfMeasuresSets.AddRange(result);
            }
            return true;
        }

        public async Task<bool> SearchJamUom(SearchFilterModel filter)
        {
            var result = await SearchUnitOfMeasures(filter, SelectedItemSet?.JamUnitOfMeasureSetId, SelectedItemSet?.JamDimensionId, SelectedItemSet?.Id);

            if (filter.Skip == 0)
            {
                JamUnitOfMeasuresSets = new ObservableRangeCollection<UnitOfMeasureDto>(result);
            }
            else
            {
                JamUnitOfMeasuresSets.AddRange(result);
            }
            return true;
        }

        public void InitSwingTypes()
        {
            var swingTypes = new List<SwingType>();

            // With no set selected, neither branch runs and the list stays empty. In-swing sets
            // offer the four in-swing and received options. Other sets offer swing in, swing out
            // and non-swing.
            if (SelectedItemSet?.SupportInSwingDoor ?? false)
            {
                swingTypes.Add(SwingType.InSwingDoorSwingIn);
                swingTypes.Add(SwingType.InSwingDoorSwingOut);
                swingTypes.Add(SwingType.ReceivedSwingIn);
                swingTypes.Add(SwingType.ReceivedSwingOut);
            }
            // This compares with false explicitly so that a null set does not match it.
            if (SelectedItemSet?.SupportInSwingDoor == false)
            {
                swingTypes.Add(SwingType.SwingIn);
                swingTypes.Add(SwingType.SwingOut);
                swingTypes.Add(SwingType.NonSwing);
            }
            // A new list instance is assigned each time, so SetProperty sees a change and raises
            // notifications.
            AvailableSwingTypes = swingTypes;
        }
        #endregion

        #region Protected region

        /// <summary>
        /// Alerts the view model that events should be attached.
        /// </summary>
        protected override void AttachEvents()
        {
            // Validation group state changes are forwarded to the parent. The handler is removed
            // in DestroyInternal, and only while ValidationManager is not null.
            ValidationManager.GroupHasErrorsStateChanged.Add(GroupValidationStateChanged);
        }

        /// <summary>
        /// Performs any destructing cruft that must be performed.
        /// </summary>
        protected override void DestroyInternal()
        {
            if (ValidationManager != null)
            {
                ValidationManager.GroupHasErrorsStateChanged.Remove(GroupValidationStateChanged);
            }

            base.DestroyInternal();
        }
        private async Task<bool> SearchItemsByName(SearchFilterModel filter)
        {
            // Only configured sets are offered. The user's text is used as a name filter, and
            // paging comes from the view's filter.
            var result = await _itemService.SearchItemsSetsAsync(new ItemSetFilter()
            {
                Name = filter.Search,
                OnlyConfiguredSets = true,
                Skip = filter.Skip,
                Take = filter.Take
            });

            if (filter.Skip == 0)
            {
                Items = new ObservableRangeCollection<ItemSetShortDto>(result);
            }
            else
            {
                Items.AddRange(result);
            }

            // Returns false on an empty page. The caller can use this as the signal to stop
            // paging.
            return result.Any();
        }

        /// <summary>
        /// This method allows properties defined using the SetProperty methods to notify the
        /// current view model and it's parent view model that it's CanExecute methods need
        /// to be re-evaluated.If the class is being shared between multiple view models then
        /// only change properties within the set property method and that will update all
        /// view models that contain and reference the instance.
        /// </summary>
        /// <param name="firstExpression">An expression refering to the property to raise a property changed notification for.</param>
        /// <param name="secondExpression">Expression to change the powerbase var.</param>
        /// <param name="obj">Object in which to be changed</param>
        /// <param name="value">New Value to be set.</param>
        /// <param name="skipPropertyRaise">
        /// True if the property changed event should not be raised.
        /// </param>
        /// <param name="skipCanExecuteRaise">
        /// True if the can execute changed event should not be raised.
        /// </param>
        /// <returns>
        /// A value indicating whether or not the property value was changed.
        /// </returns>
        protected override bool SetProperty(
            Expression<Func<object>> firstExpression,
            Expression<Func<object>> secondExpression,
            object obj,
            object value,
            bool skipPropertyRaise = false,
            bool skipCanExecuteRaise = false)
        {
            // Every real change to a model-backed property also refreshes the parent's command
            // state, unless the caller asks to skip it. This keeps parent commands, such as those
            // that check selected lines, up to date.
            var isValueChanged = base.SetProperty(
                firstExpression, secondExpression, obj, value, skipPropertyRaise, skipCanExecuteRaise);

            if (isValueChanged && !skipCanExecuteRaise)
            {
                ParentViewModel?.RaiseCanExecuteChanged();
            }

            return isValueChanged;
        }

        /// <summary>
        /// This method allows properties defined using the SetProperty methods to notify the
        /// current view model and it's parent view model that it's CanExecute methods need
        /// to be re-evaluated.  If the class is being shared between multiple view models then
        /// only change properties within the set property method and that will update all
        /// view models that contain and reference the instance.
        /// </summary>
        /// <typeparam name="T">The SetProperty method must be called with a type parameter that represents the type of value being set.</typeparam>
        /// <param name="property">An expression refering to the property to raise a property changed notification for.</param>
        /// <param name="prop">The new value for the property.</param>
        /// <param name="value">The new value.</param>
        /// <param name="skipPropertyRaise">
        /// True if the property changed event should not be raised.
        /// </param>
        /// <param name="skipCanExecuteRaise">
        /// True if the can execute changed event should not be raised.
        /// </param>
        /// <returns>
        /// A value indicating whether or not the property value was changed.
        /// </returns>
        protected override bool SetProperty<T>(
            Expression<Func<T>> property,
            ref T prop,
            T value,
            bool skipPropertyRaise = false,
            bool skipCanExecuteRaise = false)
        {
            // This is the field-backed overload with the same rule: a changed value refreshes the
            // parent's CanExecute unless skipCanExecuteRaise is set.
            var isValueChanged = base.SetProperty(
                property, ref prop, value, skipPropertyRaise, skipCanExecuteRaise);

            if (isValueChanged && !skipCanExecuteRaise)
            {
                ParentViewModel?.RaiseCanExecuteChanged();
            }

            return isValueChanged;
        }

        #endregion

        #region Object overrides

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            return SelectedItemSet?.Name ?? base.ToString();
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// It opens a panel to add a set of labels.
        /// </summary>
        private void AddLabels()
        {
            // The labels panel reads its input from the shared ViewParams under "InputParameter".
            // That entry must be written before Show is called. IsAddOnly false with only this
            // item opens the panel for editing this line.
            ViewParams["InputParameter"] = new DoorMeasurementItemsLabelsNavigationModel
            {
                IsAddOnly = false,
                Items = new List<DoorMeasurementItemViewModel> { this }
            };

            // This needs a live parent that exposes the panel. Without a parent nothing is shown.
            ParentViewModel?.DoorMeasurementItemsLabelsPanel.Show(null);
        }

        private async Task<IList<UnitOfMeasureDto>> SearchUnitOfMeasures(SearchFilterModel filter, long? setId, long? dimensionId, long? itemSetId)
        {
            // With no unit set id, the search returns an empty list and skips the call to the
            // manager. This covers both "no set selected" and "set defines no unit set for this
            // dimension".
            if (!setId.HasValue)
                return new List<UnitOfMeasureDto>();

            // Results are limited to the set, the dimension and the item set. The user's text is
            // used as a name filter.
            return await _unitOfMeasureManager.SearchBySetIdWithoutCustom(new UnitOfMeasureFilter
            {
                UnitOfMeasureSetId = setId,
                Name = filter.Search,
                DimensionId = dimensionId,
                ItemSetId = itemSetId,
                Skip = filter.Skip,
                Take = filter.Take
            });
        }

        private void GroupValidationStateChanged(object sender, GenericEventArgs<KeyValuePair<string, bool>> e)
        {
            ParentViewModel?.GroupValidationStateChanged(sender, e);
        }
        #endregion
    }
}
