/*
 * Wraps one production flow step of a work order for editing. The model's name, index, machine and
 * schedule fields are read-only, while quantity, units per case, cases per pallet and note are
 * editable values. It holds its parent work order view model only weakly and reads the parent's
 * Qty, IsTemplate and CasePerPalletRequired for filling and validation. Initialize gives the step
 * an empty ticket collection and raises change notifications even if it fails, and ShowNote edits
 * the note through a dialog that reads its input from ViewParams.
 */
using System;
using System.Threading.Tasks;
using DevExpress.Xpf.Core;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using OMS.Domain.Models.WorkOrder.ProductionLine;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.WorkOrder;
using OMS.Remote;
using OMS.Remote.Services;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.Item;
using OMS.Utils;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.ItemReceipt;
using OMS.ViewModels.TransferOrder;
using OMS.ViewModels.WorkOrder;
using OMS.ViewModels;
using OMS.ViewModels.Core.Validation;
using OMS.View.Core.Controls;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.WorkOrder.ProductionLine
{
    /// <summary>
    /// WorkOrderProductionFlowItemViewModel
    /// </summary>
    public class WorkOrderProductionFlowItemViewModel : EditViewModel<WorkOrderProductionFlowModel>
    {
        /// <summary>
        /// Opens the note editing dialog used by ShowNote.
        /// </summary>
        private readonly IDialogNavigationExplorer _dialogNavigationExplorer;
        /// <summary>
        /// Held through a weak reference so this item does not keep the work order view model
        /// alive. Once the parent is gone ParentViewModel returns null, and the code here guards
        /// for that.
        /// </summary>
        private WeakReferenceEx<WorkOrderEditViewModel> _parentViewModel;
        private ObservableRangeCollection<WorkOrderEditTicketViewModel> _tickets;
        private bool _lastProductionFlow;
        /// <summary>
        /// A new item counts as empty until something sets this to false.
        /// </summary>
        private bool _isEmptyItem = true;

        public WorkOrderProductionFlowItemViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, IDialogNavigationExplorer dialogNavigationExplorer) :
            base(validationManager, viewParams, navigationManager, messenger)
        {
            _dialogNavigationExplorer = dialogNavigationExplorer;
        }

        /// <summary>
        /// FillQtyToProduceCommand
        /// </summary>
        public DelegateCommand FillQtyToProduceCommand => GetCommand(() => FillQtyToProduceCommand, FillQtyToProduce);

        /// <summary>
        /// ShowNoteCommand.
        /// </summary>
        public SimpleAsyncDelegateCommand ShowNoteCommand => GetAsyncCommand(() => ShowNoteCommand, ShowNote);

        /// <summary>
        /// ParentViewModel.
        /// </summary>
        public WorkOrderEditViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            // Each set wraps the value in a new weak reference, so assigning null makes
            // ParentViewModel return null.
            set => _parentViewModel = new WeakReferenceEx<WorkOrderEditViewModel>(value);
        }

        /// <summary>
        /// Tickets
        /// </summary>
        public ObservableRangeCollection<WorkOrderEditTicketViewModel> Tickets
        {
            get => _tickets;
            set => SetField(ref _tickets, value);
        }

        /// <summary>
        /// IsEmptyItem
        /// </summary>
        public bool IsEmptyItem { get => _isEmptyItem; set { _isEmptyItem = value; RaisePropertyChanged(nameof(IsEmptyItem)); } }

        /// <summary>
        /// Index.
        /// </summary>
        [RequiredRule]
        public int? Index => Model.Index;

        /// <summary>
        /// Flow name
        /// </summary>
        [RequiredRule]
        public string Name => Model.Name;

        /// <summary>
        /// Flow short name.
        /// </summary>
        [RequiredRule]
        public string ShortName => Model.ShortName;

        /// <summary>
        /// Qty
        /// </summary>
        [RequiredRule(IsDisableValidationProperty = nameof(ParentViewModel) + "." + nameof(ParentViewModel.IsTemplate))]
        public decimal? Qty
        {
            get => Model.Qty;
            // SetProperty writes the value through to Model.Qty rather than keeping a separate
            // field.
            set => SetProperty(() => Qty, () => Model.Qty, Model, value);
        }

        /// <summary>
        /// UnitsPerCase.
        /// </summary>
        public decimal? UnitsPerCase { get => Model.UnitsPerCase; set => SetProperty(() => UnitsPerCase, () => Model.UnitsPerCase, Model, value); }

        /// <summary>
        /// NeedCasePerPalletValidation.
        /// </summary>
        public bool NeedCasePerPalletValidation => ParentViewModel != null && ParentViewModel.CasePerPalletRequired && LastProductionFlow;

        /// <summary>
        /// CasePerPallet
        /// </summary>
        [RequiredRule(IsDisableValidationProperty = nameof(ParentViewModel) + "." + nameof(ParentViewModel.IsTemplate), IsEnableValidationProperty = nameof(NeedCasePerPalletValidation))]
        [NumericMinValueRule(MinValue = 1d)]
        public int? CasePerPallet { get => Model.CasePerPallet; set => SetProperty(() => CasePerPallet, () => Model.CasePerPallet, Model, value); }

        /// <summary>
        /// MachineType.
        /// </summary>
        public DynamicDictionaryItemDto MachineType => Model.MachineType;

        /// <summary>
        /// MachineSubType
        /// </summary>
        public DynamicDictionaryItemDto MachineSubType => Model.MachineSubType;

        /// <summary>
        /// AllowPrintCompleteLabel.
        /// </summary>
        public bool AllowPrintCompleteLabel => Model.AllowPrintCompleteLabel;

        /// <summary>
        /// Note
        /// </summary>
        public string Note
        {
            get => Model.Note;
            set
            {
                // Unlike Qty, the note is written straight to the model and only a change
                // notification is raised, without going through SetProperty.
                Model.Note = value;
                RaisePropertyChanged(nameof(Note));
            }
        }

        /// <summary>
        /// Last production flow.
        /// </summary>
        public bool LastProductionFlow { get => _lastProductionFlow; set { _lastProductionFlow = value; RaisePropertyChanged(nameof(LastProductionFlow)); } }

        /// <summary>
        /// ScheduleDate.
        /// </summary>
        public DateTime? ScheduleDate => Model.ScheduledDate;

        /// <summary>
        /// <see cref="Initialize"/>
        /// </summary>
        public override async Task Initialize()
        {
            // The finally block raises change notifications for all properties and signals
            // initialization even when InitializeInternal throws. The exception still reaches the
            // caller.
            try
            {
                await InitializeInternal();
            }
            finally
            {
                RaisePropertiesChanged();
                OnInitialized();
            }
        }

        /// <summary>
        /// <see cref="InitializeInternal"/>
        /// </summary>
        protected override Task<bool> InitializeInternal()
        {
            // The base task is started first and returned unchanged. Tickets is replaced with an
            // empty collection every time this runs, dropping any tickets added before.
            var result = base.InitializeInternal();
            Tickets = new ObservableRangeCollection<WorkOrderEditTicketViewModel>();
            return result;
        }

        private void FillQtyToProduce()
        {
            // Copies the parent's quantity: 500 on the work order becomes a Qty of 500 here. With
            // no parent, or a parent Qty of null, the current value is kept.
            var workOrderQty = ParentViewModel?.Qty;

            if (workOrderQty != null)
            {
                Qty = workOrderQty;
            }
        }

        private async Task ShowNote()
        {
            // The current note is passed to the dialog through ViewParams under the "InputModel"
            // key, so it must be set before the dialog opens, and "Id", which the dialog reads as the
            // order whose notes it loads and saves, cleared.
            ViewParams["Id"] = null;
            ViewParams["InputModel"] = Note;

            // A null result leaves Note as it was, while any non-null string replaces it.
            string note = await _dialogNavigationExplorer.ShowEditNoteDialog();

            if (note != null)
            {
                Note = note;
            }
        }
    }
}
