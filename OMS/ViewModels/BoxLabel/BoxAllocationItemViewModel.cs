/*
 * Wraps one box's allocation model as a list row. Box number, quantity and manual-edit flag are
 * read straight from the model. A quantity edit is handed to the parent allocation view model,
 * which changes the model and recomputes the totals.
 */
using MireDex.Client.ViewModels;
using OMS.Shared.Common;
using OMS.Shared.Common.Managers.ContainerAllocation.Models;

namespace OMS.ViewModels.BoxLabel
{
    public class BoxAllocationItemViewModel : NotificationObject<ContainerAllocationItemModel>
    {
        private WeakReferenceEx<BoxAllocationViewModel> _parentViewModel;

        public BoxAllocationItemViewModel(ContainerAllocationItemModel model)
        {
            Model = model;
        }

        public BoxAllocationViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new(value);
        }

        public int BoxNumber => Model.Index;

        public decimal? Qty
        {
            get => Model.Qty;
            set
            {
                // An unchanged value returns early, so rebinding the same quantity neither reaches
                // the parent nor raises a notification.
                if (Model.Qty == value)
                {
                    return;
                }
                // The row never writes Model.Qty itself; the value reaches the model only through
                // the parent's editor session.
                ParentViewModel?.SetQty(this, value);
                RaisePropertyChanged(() => Qty);
            }
        }

        public bool IsManuallyEdited => Model.IsManuallyEdited;

        /// <summary>
        /// Called by the parent after a delete or range assignment changes models behind the rows,
        /// so bound views re-read all three values.
        /// </summary>
        public void Refresh()
        {
            RaisePropertyChanged(() => Qty);
            RaisePropertyChanged(() => IsManuallyEdited);
            RaisePropertyChanged(() => BoxNumber);
        }
    }
}
