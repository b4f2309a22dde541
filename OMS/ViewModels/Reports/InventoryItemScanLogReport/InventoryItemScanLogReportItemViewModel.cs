/*
 * Wraps one scan log report row and keeps the selection state and machine number details next to
 * the DTO. Its parent report view model fills MachineNumbers from the DTO's scan log details when
 * it maps search results. Selection changes go through SetSelection so that the Selected
 * notification is raised.
 */
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Reports;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;

namespace OMS.ViewModels.Reports.InventoryItemScanLogReport
{
    public class InventoryItemScanLogReportItemViewModel : NotificationObject<InventoryItemScanLogReportListItemDto>, IBaseListItemModel, IIdModel, ISelectableItemViewModel
    {
        #region Properties

        private WeakReferenceEx<InventoryItemScanLogReportViewModel> _parentViewModel;
        public InventoryItemScanLogReportViewModel ParentViewModel
        {
            // Null until the parent report assigns itself while mapping rows.
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<InventoryItemScanLogReportViewModel>(value);
        }

        public long? Id
        {
            get => Model.Id;
            set => SetProperty (() => Id, () => Model.Id, Model, value);
        }

        private bool _selected;
        public bool Selected => _selected;

        /// <summary>
        /// Assigned from the row DTO's ItemScanLogDetails when the row is created.
        /// </summary>
        private List<InventoryItemScanLogReportListItemDetailsDto> _machineNumbers;
        public List<InventoryItemScanLogReportListItemDetailsDto> MachineNumbers
        {
            get => _machineNumbers;
            // A plain setter with no change notification, so a replacement made after binding is
            // not announced to the view.
            set => _machineNumbers = value;
        }

        #endregion

        #region Methods       
        
        public void SetSelection(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected);
        }

        bool ISelectableItemViewModel.Selected { get => Selected; set => SetSelection(value); }
     
        #endregion
    }
}
