/*
 * Selectable list item that wraps a WorkOrderTicketDto for a production flow item. Its Id, Name,
 * ExtendedName and BusinessObjectType pass straight through to the model. It also holds a Selected
 * flag and a reference to its parent WorkOrderProductionFlowItemViewModel.
 */
using MireDex.Client.ViewModels;

using OMS.Models.Shared.WorkOrder;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;

namespace OMS.ViewModels.WorkOrder.ProductionLine
{
    public class WorkOrderEditTicketViewModel : NotificationObject<WorkOrderTicketDto>, INameModel, IIdModel, ISelectableItemViewModel
    {
        #region Fields

        private WeakReferenceEx<WorkOrderProductionFlowItemViewModel> _parentViewModel;

        private bool _selected;

        #endregion


        #region Properties

        public WorkOrderProductionFlowItemViewModel ParentViewModel
        {
            get
            {
                return _parentViewModel?.Target;
            }
            set
            {
                _parentViewModel = new WeakReferenceEx<WorkOrderProductionFlowItemViewModel>(value);
            }
        }

        /// <summary>
        /// Set by the view's tick, as through ISelectableItemViewModel.
        /// </summary>
        public bool Selected
        {
            get
            {
                return _selected;
            }
            set { _selected = value; RaisePropertyChanged(() => Selected); }
        }
        /// <summary>
        /// Shares the field and notification with the public Selected, so either path updates the
        /// same state.
        /// </summary>
        bool ISelectableItemViewModel.Selected { get => _selected; set { _selected = value; RaisePropertyChanged(() => Selected); } }

        /// <summary>
        /// These pass-throughs change the model without raising property change notifications.
        /// </summary>
        public long? Id { get => Model.Id; set => Model.Id = value; }

        public string Name { get => Model.Name; set => Model.Name = value; }

        public string ExtendedName { get => Model.ExtendedName; set => Model.ExtendedName = value; }

        public Shared.Common.Enums.BusinessObjectType BusinessObjectType { get => Model.BusinessObjectType; set => Model.BusinessObjectType = value; }

        #endregion
    }
}
