/*
 * Backs a dialog that asks how many labels to print and, optionally, whether to also print carton
 * labels. The count comes from view parameters and can be stepped with Ctrl+Up and Ctrl+Down. It
 * is handed back through the dialog container, either as a plain int or, when the carton option is
 * shown, as a result model with both values.
 */
using System.Threading.Tasks;
using DevExpress.Xpf.Scheduling;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Controls.Helpers.HotKeys;
using OMS.Domain.Models;
using OMS.View.Core;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Windows.Input;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels
{
    public class PrintLabelsCountDialogViewModel : EditViewModel
    {
        private readonly HotKeysService _hotKeysService;
        private int? _defaultValue;
        /// <summary>
        /// Starts at 1, the lowest value Decrement allows.
        /// </summary>
        private int _labelsCount = 1;
        private bool _printCartonLabels;

        public const string ShowPrintCartonLabelsKey = "ShowPrintCartonLabels";

        public int LabelsCount
        {
            get => _labelsCount;
            set
            {
                _labelsCount = value;
                RaisePropertyChanged(() => LabelsCount);
            }
        }

        public bool ShowPrintCartonLabels { get; private set; }

        public bool PrintCartonLabels
        {
            get => _printCartonLabels;
            set
            {
                _printCartonLabels = value;
                RaisePropertyChanged(() => PrintCartonLabels);
            }
        }

        /// <summary>
        /// The dialog grows from 148 to 186 to make room for the carton labels option.
        /// </summary>
        public double DialogHeight => ShowPrintCartonLabels ? 186 : 148;

        public DelegateCommand CancelDialogCommand => GetCommand<BaseDialogContent>(CancelDialog);

        public DelegateCommand SaveDialogCommand => GetCommand<BaseDialogContent>(SaveDialog);

        public DelegateCommand IncrementCountCommand => GetCommand(Increment);

        public DelegateCommand DecrementCountCommand => GetCommand(Decrement);

        public PrintLabelsCountInputModel InputModel { get; set; }

        public PrintLabelsCountDialogViewModel(IValidationManager validationManager, ViewParams viewParams,
            NavigationManager navigationManager, Messenger messenger, HotKeysService hotKeysService) : base(validationManager, viewParams,
            navigationManager, messenger)
        {
            _hotKeysService = hotKeysService;
        }

        protected override void InitViewParamsInternal()
        {
            base.InitViewParamsInternal();

            // InputParameter may hold either an input model or a bare int. Both checks run, and
            // each fills a different field.
            if (ViewParams.HasValue<PrintLabelsCountInputModel>("InputParameter"))
            {
                InputModel = ViewParams.Get<PrintLabelsCountInputModel>("InputParameter");
            }

            if (ViewParams.HasValue<int>("InputParameter"))
            {
                _defaultValue = ViewParams.Get<int>("InputParameter");
            }

            ShowPrintCartonLabels = ViewParams.Get<bool>(ShowPrintCartonLabelsKey);
        }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();
            // Hot keys are registered against this view model here and released in DestroyInternal
            // by disposing the service.
            _hotKeysService.Register(this, IncrementCountCommand, Key.Up,
                ModifierKeys.Control);
            _hotKeysService.Register(this, DecrementCountCommand, Key.Down,
                ModifierKeys.Control);

            if (_defaultValue != null)
            {
                LabelsCount = _defaultValue.Value;
            }

            // The input model's Count is applied last, so it overrides the int default if both
            // were set.
            if (InputModel != null)
            {
                LabelsCount = InputModel.Count;
            }

            return true;
        }

        protected override void DestroyInternal()
        {
            _hotKeysService.Dispose();
            base.DestroyInternal();
        }

        private void Decrement()
        {
            // Floors the count at 1; Increment has no upper bound.
            if (LabelsCount > 1)
                LabelsCount--;
        }

        private void Increment()
        {
            LabelsCount++;
        }

        private void CancelDialog(BaseDialogContent dialog)
        {
            // Cancel reports a null result, which differs from both result shapes that SaveDialog
            // can produce.
            dialog?.DialogContainer.SetResult(null);
        }

        private void SaveDialog(BaseDialogContent dialog)
        {
            // The result type depends on whether the carton option was shown, so callers must
            // check the same ShowPrintCartonLabels flag they passed in to know which type to
            // expect.
            if (ShowPrintCartonLabels)
            {
                dialog?.DialogContainer.SetResult(new PrintLabelsCountResultModel
                {
                    LabelsCount = LabelsCount,
                    PrintCartonLabels = PrintCartonLabels
                });
                return;
            }

            dialog?.DialogContainer.SetResult(LabelsCount);
        }
    }
}
