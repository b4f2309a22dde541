/*
 * Dialog view model that asks the user to choose one build-report option and returns the selected
 * BuildReportOption enum value through the dialog container. The caller can supply the option list
 * as the "InputParameter" view parameter. Without it, the only option is Regular. The first option
 * starts selected. Cancel returns null, so the caller can tell a cancel from a choice.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using NLog;
using OMS.Domain.Enums;
using OMS.Shared.Common.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Linq.Expressions;

namespace OMS.ViewModels.Reports
{
    public class BuildReportOptionsDialogViewModel : EditViewModel
    {
        private List<BuildReportOptionModel> _options;
        private BuildReportOptionModel _selectedOption;

        public BuildReportOptionsDialogViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
        }

        public DelegateCommand CancelDialogCommand
        {
            get
            {
                return GetCommand<DelegateCommand, BaseDialogContent>(() => CancelDialogCommand, CancelDialog);
            }
        }

        public DelegateCommand SaveDialogCommand
        {
            get
            {
                return GetCommand<DelegateCommand, BaseDialogContent>(() => SaveDialogCommand, SaveDialog);
            }
        }

        public List<BuildReportOptionModel> Options
        {
            get
            {
                return _options;
            }
        }

        public BuildReportOptionModel SelectedOption
        {
            get
            {
                return _selectedOption;
            }
            set { SetProperty(() => SelectedOption, ref _selectedOption, value); }
        }


        protected override void InitViewParamsInternal()
        {
            // A caller-supplied list is used as given. The fallback's description text comes from
            // the name attribute on BuildReportOption.Regular.
            if (ViewParams.HasValue<List<BuildReportOptionModel>>("InputParameter"))
            {
                _options = ViewParams.Get<List<BuildReportOptionModel>>("InputParameter");
            }
            else
            {
                _options = new List<BuildReportOptionModel>()
                {
                    new BuildReportOptionModel()
                    {
                        OptionDescription = AttributeHelper.GetName(BuildReportOption.Regular),
                        Option = BuildReportOption.Regular
                    }
                };
            }

            // A supplied empty list leaves SelectedOption null. SaveDialog dereferences
            // SelectedOption, so saving needs a selected option.
            _selectedOption = Options.FirstOrDefault();
        }

        private void CancelDialog(BaseDialogContent dialog)
        {
            dialog?.DialogContainer.SetResult(null);
        }

        private void SaveDialog(BaseDialogContent dialog)
        {
            // Only the enum value is returned, not the model with its description.
            dialog?.DialogContainer.SetResult(SelectedOption.Option);
        }
    }

    /// <summary>
    /// Pairs a BuildReportOption with the text shown for it in the dialog's option list.
    /// </summary>
    public class BuildReportOptionModel
    {
        public string OptionDescription { get; set; }
        public BuildReportOption Option { get; set; }

    }
}
