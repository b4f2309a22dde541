/*
 * All three commands end in Close, which records the answer and then closes the window passed as
 * the command parameter; the caller reads Answer once the dialog has returned. The three
 * description texts raise change notifications through SetProperty, so they can be set after the
 * view model is built.
 */
using System.Windows;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.MerchantSettings.Base
{
    /// <summary>
    /// The edit-key question of the merchant settings: Yes (true) keeps the merchant account with a new
    /// key, No (false) moves to a different account, Cancel (null) changes nothing.
    /// </summary>
    public class ChooseEditKeyActionViewModel : BaseViewModel, IDialogAnswer
    {
        private string _yesAnswerDescription;
        private string _noAnswerDescription;
        private string _whyAlsoNeedThisLine;

        public ChooseEditKeyActionViewModel(NavigationManager navigationManager, Messenger messenger, ViewParams viewParams)
            : base(navigationManager, messenger, viewParams)
        {
        }

        public DelegateCommand YesCommand => GetCommand<DelegateCommand, Window>(() => YesCommand, window => Close(window, true));

        public DelegateCommand NoCommand => GetCommand<DelegateCommand, Window>(() => NoCommand, window => Close(window, false));

        public override DelegateCommand CancelCommand => GetCommand<DelegateCommand, Window>(() => CancelCommand, window => Close(window, null));

        /// <summary>
        /// Stays null until a command runs, so a window closed any other way reads the same as
        /// Cancel.
        /// </summary>
        public bool? Answer { get; private set; }

        public string YesAnswerDescription
        {
            get => _yesAnswerDescription;
            set => SetProperty(() => YesAnswerDescription, ref _yesAnswerDescription, value);
        }

        public string NoAnswerDescription
        {
            get => _noAnswerDescription;
            set => SetProperty(() => NoAnswerDescription, ref _noAnswerDescription, value);
        }

        public string WhyAlsoNeedThisLine
        {
            get => _whyAlsoNeedThisLine;
            set => SetProperty(() => WhyAlsoNeedThisLine, ref _whyAlsoNeedThisLine, value);
        }

        /// <summary>
        /// Answer is set before the window closes, so it is already in place when the caller
        /// resumes; a null window only records the answer.
        /// </summary>
        private void Close(Window window, bool? answer)
        {
            Answer = answer;
            window?.Close();
        }
    }
}
