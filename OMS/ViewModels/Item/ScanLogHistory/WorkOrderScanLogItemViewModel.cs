/*
 * Wraps one scan exception as a selectable row that exposes its model's item, quantity, user, lot,
 * date and status. Each selection change raises a notification and calls an optional callback. The
 * parent is told only when the public Selected setter is used.
 */
using MireDex.Client.ViewModels;
using System.Threading.Tasks;
using OMS.Models.Shared.ScanLogHistory;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.ScanLog;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.ViewModels.Core.Base.Interfaces;

namespace OMS.ViewModels.Item.ScanLogHistory
{
    public class WorkOrderScanLogItemViewModel : NotificationObject<ScanExceptionDto>, ISelectableItemViewModel
    {
        private bool _selected;
        /// <summary>
        /// Null when the one-argument constructor is used, so no callback runs.
        /// </summary>
        private readonly Func<Task> _itemChanged;

        public WorkOrderScanLogItemViewModel(ScanExceptionDto model)
        {
            Model = model;
        }

        /// <summary>
        /// The row reports each change of its selection through <paramref name="itemChanged"/>.
        /// </summary>
        public WorkOrderScanLogItemViewModel(ScanExceptionDto model, Func<Task> itemChanged) : this(model)
        {
            _itemChanged = itemChanged;
        }
        /// <summary>
        /// A weak reference, so the row does not keep its parent alive; the getter returns null
        /// once the parent is gone or was never set.
        /// </summary>
        private WeakReferenceEx<ISelectableBaseViewModel> _parentViewModel;

        public ISelectableBaseViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<ISelectableBaseViewModel>(value);
        }

        //Info
        public string ItemName => Model.Item.Name;

        public string ItemDescription => Model.Item.Description;

        public decimal ScannedQty => Model.ScannedQty;
        public string User => Model.User;
        public string LotNumber => Model.LotNumber;
        public DateTime CreateDate => Model.CreateDate;
        public ScanLogExceptionStatus Status => Model.Status;

        /// <summary>
        /// The parent is told after the row's own notification and callback.
        /// </summary>
        public bool Selected { get => _selected; set { SetSelection(value); ParentViewModel?.SelectionChanged(); } }

        /// <summary>
        /// Selection changes go through this method (Selected's setter too), so that the change
        /// notification is always raised.
        /// </summary>
        public void SetSelection(bool value)
        {
            _selected = value;

            RaisePropertyChanged(() => Selected);
            // The returned task is not awaited, so the callback may still be running when this
            // method returns.
            _itemChanged?.Invoke();
        }

        /// <summary>
        /// Setting through the interface skips the parent's SelectionChanged, unlike the public
        /// setter.
        /// </summary>
        bool ISelectableItemViewModel.Selected { get => Selected; set => SetSelection(value); }
    }
}
