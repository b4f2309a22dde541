/*
 * Dialog view model that asks the user to pick one DashboardDateType for splitting a report's date
 * range. InitViewParamsInternal offers every enum value and preselects the first. Save hands the
 * chosen value back through the dialog container, and Cancel hands back null, which lets the
 * caller tell a cancel from a choice.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using NLog;
using OMS.Shared.Common.Enums.Dashboard;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Linq.Expressions;

namespace OMS.ViewModels.Reports
{
    public class BuildReportDataRangeSplitOptionsDialogViewModel : EditViewModel
    {
        private List<DashboardDateType> _options;
        private DashboardDateType _selectedOption;

        public BuildReportDataRangeSplitOptionsDialogViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger)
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

        public List<DashboardDateType> Options
        {
            get
            {
                return _options;
            }
        }

        public DashboardDateType SelectedOption
        {
            get
            {
                return _selectedOption;
            }
            set { SetProperty(() => SelectedOption, ref _selectedOption, value); }
        }


        protected override void InitViewParamsInternal()
        {
            // Options has no setter, so its list is built here once. The direct field writes raise
            // no change notifications.
            _options = Enum.GetValues<DashboardDateType>().ToList();
            // If the enum had no values, FirstOrDefault would give the enum's default value.
            _selectedOption = Options.FirstOrDefault();
        }

        private void CancelDialog(BaseDialogContent dialog)
        {
            // A null dialog makes the command do nothing.
            dialog?.DialogContainer.SetResult(null);
        }

        private void SaveDialog(BaseDialogContent dialog)
        {
            dialog?.DialogContainer.SetResult(SelectedOption);
        }
    }
}
