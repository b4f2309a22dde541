/*
 * Wraps one ProductionListModel row of the production schedule list. Its fields are exposed as
 * bindable properties whose getters read the model and whose setters pass the value and the model
 * to SetProperty. Selection, the first and last group flags and the per-day performer and zone
 * lists are held on the row itself, not in the model. The parent ProductionViewModel sets the
 * group flags and lists after each load. The row reaches its parent through a WeakReferenceEx and
 * calls back into it when its selection changes and when the user marks it unread.
 */
using MireDex.Client.Commands;
using MireDex.Client.ViewModels;
using OMS.Schedule.Common.ViewModels.Interfaces;
using OMS.Schedule.Production.Models;
using System;
using System.Collections.Generic;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;

namespace OMS.Schedule.Production.ViewModels.Production
{
    public class ProductionListItemViewModel : NotificationObject, IBaseSelectableScheduleListItemModel
    {
        private bool _selected;
        private bool _firstItemInGroup;
        private bool _lastItemInGroup;
        private IList<PerformerDayCapacityInfoModel> _performersInfo;
        private System.Collections.Generic.IList<Common.Models.ZoneDayInfoModel> _zonesInfo;
        /// <summary>
        /// The parent is read through Target. ParentViewModel therefore returns null while this
        /// field is unset, and the Selected setter guards for that with ?. before notifying.
        /// </summary>
        private WeakReferenceEx<ProductionViewModel> _parentViewModel;

        public ProductionListItemViewModel(ProductionListModel model, ProductionViewModel parentViewModel)
        {
            Model = model;
            // Goes through the ParentViewModel setter, which wraps the parent in a new
            // WeakReferenceEx.
            ParentViewModel = parentViewModel;
        }

        /// <summary>
        /// The can-execute check enables the command only while Model.UnRead is false, so a row
        /// that is already unread cannot be marked unread again.
        /// </summary>
        public DelegateCommand MarkAsUnreadCommand => GetCommand(() => MarkAsUnreadCommand, MarkAsUnread, () => !Model.UnRead);
        public ProductionListModel Model { get; }
        public ProductionViewModel ParentViewModel { get => _parentViewModel?.Target; set => _parentViewModel = new WeakReferenceEx<ProductionViewModel>(value); }
        /// <summary>
        /// The setter updates the flag and then tells the parent, which reloads its job items
        /// panel. There is no equality check, so assigning the current value still triggers that
        /// reload.
        /// </summary>
        public bool Selected { get => _selected; set { SetSelection(value); ParentViewModel?.SelectionChanged(this); } }
        /// <summary>
        /// Each data property keeps no field of its own: getters read straight from Model, and
        /// setters hand the value and Model to SetProperty.
        /// </summary>
        public IList<long> Ids { get => Model.Ids; set => SetProperty(() => Ids, () => Model.Ids, Model, value); }
        public string CustomerPO { get => Model.CustomerPO; set => SetProperty(() => CustomerPO, () => Model.CustomerPO, Model, value); }
        public string BatchNumber { get => Model.BatchNumber; set => SetProperty(() => BatchNumber, () => Model.BatchNumber, Model, value); }
        public InventoryAvailabilityType InventoryAvailability { get => Model.InventoryAvailability; set => SetProperty(() => InventoryAvailability, () => Model.InventoryAvailability, Model, value); }
        public string CustomerName { get => Model.CustomerName; set => SetProperty(() => CustomerName, () => Model.CustomerName, Model, value); }
        public string ShipTo { get => Model.ShipTo; set => SetProperty(() => ShipTo, () => Model.ShipTo, Model, value); }
        public decimal Qty { get => Model.Qty; set => SetProperty(() => Qty, () => Model.Qty, Model, value); }
        public DateTime? ScheduledDate { get => Model.ScheduledDate; set => SetProperty(() => ScheduledDate, () => Model.ScheduledDate, Model, value); }
        public string ZoneName { get => Model.ZoneName; set => SetProperty(() => ZoneName, () => Model.ZoneName, Model, value); }
        public int MachineCount { get => Model.MachineCount; set => SetProperty(() => MachineCount, () => Model.MachineCount, Model, value); }
        /// <summary>
        /// Changes the selection without telling the list; the Selected setter tells it.
        /// </summary>
        public void SetSelection(bool isSelected)
        {
            _selected = isSelected;
            RaisePropertyChanged(() => Selected);
        }

        public bool UnRead { get => Model.UnRead; set => SetProperty(() => UnRead, () => Model.UnRead, Model, value); }
        /// <summary>
        /// Id is a plain auto-property with no change notification, separate from Ids, which is
        /// stored in the model.
        /// </summary>
        public long? Id { get; set; }
        /// <summary>
        /// Set by the parent after each load. The setter raises a change event on every assignment,
        /// even when the value is unchanged.
        /// </summary>
        public bool FirstItemInGroup
        {
            get => _firstItemInGroup;
            set
            {
                _firstItemInGroup = value;
                RaisePropertyChanged(() => FirstItemInGroup);
            }
        }
        public bool LastItemInGroup
        {
            get => _lastItemInGroup;
            set
            {
                _lastItemInGroup = value;
                RaisePropertyChanged(() => LastItemInGroup);
            }
        }
        /// <summary>
        /// Holds the date part of the model's ScheduledDate and is set when the parent maps search
        /// results. Rows with equal GroupDate form one group, and a null ScheduledDate gives a null
        /// GroupDate.
        /// </summary>
        public DateTime? GroupDate { get; set; }
        /// <summary>
        /// Filled only on a group's last row, from the day planning the parent fetches. The parent
        /// resets it to null when the row stops being last.
        /// </summary>
        public IList<PerformerDayCapacityInfoModel> PerformersInfo
        {
            get => _performersInfo;
            set
            {
                _performersInfo = value;
                RaisePropertyChanged(() => PerformersInfo);
            }
        }
        public IList<Common.Models.ZoneDayInfoModel> ZonesInfo
        {
            get => _zonesInfo;
            set
            {
                _zonesInfo = value;
                RaisePropertyChanged(() => ZonesInfo);
            }
        }

        #region Methods
        private void MarkAsUnread()
        {
            // Passes all of the row's model Ids to the parent, which sends them to the service and
            // then refreshes the list.
            ParentViewModel.MarkAsUnread(Model.Ids);
        }
        #endregion
    }
}
