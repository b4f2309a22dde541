using MireDex.Client.ViewModels;
using OMS.Models.Schedule.Production.Scheduling;
using OMS.Models.Shared.WorkOrder;
using OMS.Shared.Common;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;

namespace OMS.ViewModels.Schedule.Production.ProductionSchedule.SchedulePanel
{
    public partial class ProductionLineSchedulingGroupItemViewModel : NotificationObject
    {
        #region Fields

        private IList<ProductionLineSchedulingGroupPerformersViewModel> _performers;

        /// <summary>
        /// Stores a weak reference to the parent view model.
        /// </summary>
        private WeakReferenceEx<DetailedPanelViewModel> _parentViewModel;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public ProductionLineSchedulingGroupItemViewModel(ProductionLineDateGroupDto model, DetailedPanelViewModel parentViewModel)
        {
            // Model and ParentViewModel must be set before the child loop, because each performer
            // reads back Date and the parent through this instance.
            this.Model = model;
            // Held weakly; the constructor then calls RaiseCanExecuteChanged on it, so a null
            // parent throws here.
            this.ParentViewModel = parentViewModel;

            // create child items
            _performers = model.PreformerGroups.Select(x =>
            {
                // Each performer comes from the container, not from new, so its dependencies are
                // supplied by the container's registration.
                var newViewModel = DependencyLocatorBase.DependencyContainer.Resolve<ProductionLineSchedulingGroupPerformersViewModel>();
                newViewModel.Model = x;
                // ParentViewModel must be assigned before InitItems, which copies the group's Date
                // into every line; if the order is swapped, each line's Date stays null.
                newViewModel.ParentViewModel = this;
                newViewModel.InitItems();

                // The list is built once here; Performers has no setter, so later changes to
                // PreformerGroups are not reflected.
                return newViewModel;
            }).ToList();

            // notify save and cancel change
            ParentViewModel.RaiseCanExecuteChanged();
        }

        #endregion

        #region Properties

        /// <summary>
        ///     Gets the model.
        /// </summary>
        /// <value>
        ///     The model.
        /// </value>
        public ProductionLineDateGroupDto Model { get; }

        /// <summary>
        /// Gets or sets the parent view model.
        /// </summary>
        public DetailedPanelViewModel ParentViewModel
        {
            get { return _parentViewModel?.Target; }

            set { _parentViewModel = new WeakReferenceEx<DetailedPanelViewModel>(value); }
        }

        /// <summary>
        /// Gets or sets the date.
        /// </summary>
        public DateTime Date
        {
            get => Model.Date;
            // Writes through to Model.Date and raises the change notice; lines created earlier
            // keep the Date copied at creation.
            set => SetProperty(() => Date, () => Model.Date, Model, value);
        }

        /// <summary>
        /// Read-only; replacing performers means building a new group item.
        /// </summary>
        public IList<ProductionLineSchedulingGroupPerformersViewModel> Performers
        {
            get => _performers;
        }

        /// <summary>
        /// The day's line rows of every performer.
        /// </summary>
        public IList<ProductionLineSchedulingItemLineViewModel> Data =>
            (_performers ?? new List<ProductionLineSchedulingGroupPerformersViewModel>())
            .Where(x => x.Items != null)
            .SelectMany(x => x.Items)
            .ToList();

        /// <summary>
        /// The extra packing the day adds to its lines.
        /// </summary>
        public int AdditionalPacking => Model.AdditionalPacking;

        #endregion
    }

    public partial class ProductionLineSchedulingGroupPerformersViewModel : NotificationObject
    {
        #region Fields

        private IList<ProductionLineSchedulingItemLineViewModel> _items;

        /// <summary>
        /// Stores a weak reference to the parent view model.
        /// </summary>
        private WeakReferenceEx<ProductionLineSchedulingGroupItemViewModel> _parentViewModel;

        #endregion

        #region Properties

        /// <summary>
        ///     Gets model of the document model type view.
        /// </summary>
        public ProductionLinePerformerGroupDto Model { get; set; }

        /// <summary>
        /// Gets or sets the parent view model.
        /// </summary>
        public ProductionLineSchedulingGroupItemViewModel ParentViewModel
        {
            get { return _parentViewModel?.Target; }

            // Weak reference so the child does not keep its date group alive.
            set { _parentViewModel = new WeakReferenceEx<ProductionLineSchedulingGroupItemViewModel>(value); }
        }

        /// <summary>
        /// Gets or set detail of stock line.
        /// </summary>
        public IList<ProductionLineSchedulingItemLineViewModel> Items
        {
            get => _items;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Init Items
        /// </summary>
        public void InitItems()
        {
            // Rebuilds the whole list on each call, so earlier line view models are dropped; a
            // null Schedulings throws.
            _items = Model.Schedulings.Select(x =>
            {
                var newViewModel = DependencyLocatorBase.DependencyContainer.Resolve<ProductionLineSchedulingItemLineViewModel>();
                newViewModel.Model = x;
                // A snapshot of the parent's Date, not a live link; it is null when the parent is
                // unset or already collected.
                newViewModel.Date = ParentViewModel?.Date;
                return newViewModel;
            }).ToList();
        }

        #endregion
    }

    public class ProductionLineSchedulingItemLineViewModel : NotificationObject<ProductionLinePlanModel>
    {
        #region Fields

        /// <summary>
        /// Plain field with no change notice, so the UI is not updated if Date is set after
        /// binding.
        /// </summary>
        private DateTime? _date;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the Date.
        /// </summary>
        public DateTime? Date
        {
            get => this._date;
            set => this._date = value;
        }

        #endregion
    }

    public partial class ProductionLineSchedulingPanelTabViewModel : NotificationObject<WorkOrderProductionFlowDto>
    {
        #region Fields

        private bool _isChecked;

        /// <summary>
        /// Stores a weak reference to the parent view model.
        /// </summary>
        private WeakReferenceEx<ProductionLineSchedulingPanelViewModel> _parentViewModel;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the parent view model.
        /// </summary>
        public ProductionLineSchedulingPanelViewModel ParentViewModel
        {
            get { return _parentViewModel?.Target; }

            set { _parentViewModel = new WeakReferenceEx<ProductionLineSchedulingPanelViewModel>(value); }
        }

        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                // Checking goes through SetIsChecked with true as its second argument, not a plain
                // field assignment.
                this.SetIsChecked(value, true);
            }
        }

        #endregion

        /// <summary>
        /// Stores the checked state and raises its change; the parent is told about the change only
        /// when notifyParent is true.
        /// </summary>
        public void SetIsChecked(bool value, bool notifyParent)
        {
            _isChecked = value;
            RaisePropertyChanged(() => IsChecked);

            if (notifyParent)
            {
                ParentViewModel?.ChangeChecked(this);
            }
        }
    }
}
