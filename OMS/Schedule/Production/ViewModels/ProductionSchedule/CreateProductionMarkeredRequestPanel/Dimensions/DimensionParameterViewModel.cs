/*
 * Wraps one dimension value with a selection flag and reports changes of that flag up to the
 * dimension that owns it, which holds the value only through a weak reference. Setting Selected
 * always notifies the owner, while ChangeSelected with notifyParent false lets the owner change
 * many values at once and report a single aggregated change itself.
 */
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Dictionaries.Dimension;
using OMS.Shared.Common;
using OMS.ViewModels.Schedule.Production.ProductionSchedule.CreateProductionMarkeredRequestPanel.Base;
using OMS.Schedule.Production.ViewModels.ProductionSchedule.CreateProductionMarkeredRequestPanel.Base;

namespace OMS.Schedule.Production.ViewModels.ProductionSchedule.CreateProductionMarkeredRequestPanel.Dimensions
{
    public partial class DimensionParameterViewModel<TParent, TItem> : NotificationObject<DimensionValueDto>
        where TParent : CreateProductionMarkeredRequestPanelViewModelBase<TItem>
        where TItem : CreateProductionMarkeredRequestViewModelBase
    {
        /// <summary>
        /// Held weakly, so a value does not keep its owning dimension alive; it is assigned only in
        /// the constructor.
        /// </summary>
        private WeakReferenceEx<DimensionViewModel<TParent, TItem>>? _parentViewModel;
        
        private bool _selected;

        public DimensionParameterViewModel(DimensionValueDto model,
            DimensionViewModel<TParent, TItem> parentViewModel)
        {
            Model = model;
            _parentViewModel = new WeakReferenceEx<DimensionViewModel<TParent, TItem>>(parentViewModel);
        }
        
        public string Name => Model.Name;
        
        public bool Selected
        {
            get => _selected;
            // Every change made through the property, including those from bindings and from
            // DimensionViewModel.Initialize, goes on to the owning dimension.
            set => ChangeSelected(value, true);
        }
        
        /// <summary>
        /// Stores the selection; only a change made through Selected tells the parent dimension.
        /// </summary>
        public void ChangeSelected(bool value, bool notifyParent)
        {
            _selected = value;
            // Raised even when the value did not change.
            RaisePropertyChanged(() => Selected);
            if (notifyParent)
            {
                OnDimensionSelectionChanged();
            }
        }

        public void OnDimensionSelectionChanged()
        {
            // Hands this value to DimensionViewModel.OnDimensionSelectionChanged, which recomputes
            // SelectedAll and passes the value and its new state on to the panel.
            _parentViewModel?.Target.OnDimensionSelectionChanged(this);
        }
    }
}
