/*
 * Dialog view model that collects a label count and an optional quantity per label.
 * InitializeInternal takes a passed count and binds Ctrl+Up and Ctrl+Down to the count commands,
 * while the other commands step either value from the dialog. SaveDialog hands both values to the
 * dialog container as a PrintLabelCountWithQtySaveModel, and CancelDialog hands it null.
 * DestroyInternal disposes the hotkey service before the base teardown.
 */
using System.Threading.Tasks;
using DevExpress.Xpf.Scheduling;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Controls.Helpers.HotKeys;
using OMS.View.Core;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Windows.Input;
using OMS.Models.Shared;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels
{
    public partial class PrintLabelsCountWithQtyDialogViewModel : EditViewModel
    {
        /// <summary>
        /// Label-count dialog that also takes an optional quantity per label. It returns both
        /// values together, or null on cancel.
        /// </summary>
        private readonly HotKeysService _hotKeysService;
        /// <summary>
        /// Starts as null, meaning no quantity has been entered. The increment command treats null
        /// as 0.
        /// </summary>
        private decimal? _qtyToPrint;
        /// <summary>
        /// Defaults to 1 unless an int "InputParameter" is passed. Decrement stops at 1.
        /// </summary>
        private int _labelsCount = 1;
        
        public int LabelsCount
        {
            get => _labelsCount;
            // Raises PropertyChanged on every assignment, so bound controls refresh after each
            // step command.
            set
            {
                _labelsCount = value;
                RaisePropertyChanged(() => LabelsCount);
            }
        }

        public decimal? QtyToPrint
        {
            get => _qtyToPrint;
            set
            {
                _qtyToPrint = value;
                RaisePropertyChanged(() => QtyToPrint);
            }
        }

        public DelegateCommand CancelDialogCommand => GetCommand<OMS.View.Core.Controls.Dialog.BaseDialogContent>(CancelDialog);

        public DelegateCommand SaveDialogCommand => GetCommand<OMS.View.Core.Controls.Dialog.BaseDialogContent>(SaveDialog);

        public DelegateCommand IncrementCountCommand => GetCommand(Increment);

        public DelegateCommand DecrementCountCommand => GetCommand(Decrement);

        /// <summary>
        /// Bound to IncrementQtyToPrint and DecrementQtyToPrint, which are defined outside this
        /// file.
        /// </summary>
        public DelegateCommand IncrementQtyToPrintCountCommand => GetCommand(IncrementQtyToPrint);

        public DelegateCommand DecrementQtyToPrintCountCommand => GetCommand(DecrementQtyToPrint);


        public PrintLabelsCountWithQtyDialogViewModel(IValidationManager validationManager, ViewParams viewParams,
            NavigationManager navigationManager, Messenger messenger, HotKeysService hotKeysService) : base(validationManager, viewParams,
            navigationManager, messenger)
        {
            _hotKeysService = hotKeysService;
        }

        protected override async Task<bool> InitializeInternal()
        {
            // The base result is not used, and this method always returns true.
            await base.InitializeInternal();
            
            // Read in InitializeInternal rather than InitViewParamsInternal. The passed count
            // replaces the default of 1.
            if (ViewParams.HasValue<int>("InputParameter"))
            {
                // Any int is taken as given, so 0 or a negative count can arrive here. With 0,
                // Decrement does nothing because 0 > 1 is false, and Increment gives 1.
                int labelsCount = ViewParams.Get<int>("InputParameter");

                LabelsCount = labelsCount;
            }
            
            // Ctrl+Up and Ctrl+Down change only the label count, not QtyToPrint.
            _hotKeysService.Register(this, IncrementCountCommand, Key.Up,
                ModifierKeys.Control);
            _hotKeysService.Register(this, DecrementCountCommand, Key.Down,
                ModifierKeys.Control);
            
            return true;
        }
        
        protected override void DestroyInternal()
        {
            // Disposes the injected HotKeysService before the base class tears down the rest.
            _hotKeysService.Dispose();
            base.DestroyInternal();
        }

        private void Decrement()
        {
            if (LabelsCount > 1)
                LabelsCount--;
        }

        private void Increment()
        {
            LabelsCount++;
        }

        private void DecrementQtyToPrint()
        {
            // The lifted comparison is false for null, so a null quantity stays null. For
            // fractions, 1.5 steps down to 0.5, while 1 stays 1.
            if (QtyToPrint > 1)
                QtyToPrint--;
        }

        private void IncrementQtyToPrint()
        {
            // GetValueOrDefault turns null into 0, so the first press from an empty quantity gives
            // 1.
            QtyToPrint = QtyToPrint.GetValueOrDefault() + 1;
        }

        private void CancelDialog(OMS.View.Core.Controls.Dialog.BaseDialogContent dialog)
        {
            // A null dialog makes this a no-op. A null result is how the caller tells cancel from
            // save.
            dialog?.DialogContainer.SetResult(null);
        }

        /// <summary>
        /// QtyToPrint is passed through unchecked and may be null.
        /// </summary>
        private void SaveDialog(OMS.View.Core.Controls.Dialog.BaseDialogContent dialog)
        {
            // Both values are copied at the moment of the call, so later edits do not change the
            // returned model.
            dialog?.DialogContainer.SetResult(new
                PrintLabelCountWithQtySaveModel()
            {
                LabelsCount = LabelsCount,
                QtyToPrint = QtyToPrint
            });
        }
    }
}
