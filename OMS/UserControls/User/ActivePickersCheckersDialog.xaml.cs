/*
 * Dialog content for an ActivePickersCheckersViewModel. Both initialization paths use the given
 * view model as the DataContext, so the dialog's bindings read from it.
 */
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.User.ActivePickersCheckers;
using System.Threading.Tasks;

namespace OMS.UserControls.User
{
    /// <summary>
    /// Interaction logic for ActivePickersCheckersDialog.xaml
    /// </summary>
    public partial class ActivePickersCheckersDialog :BaseDialogContent<ActivePickersCheckersViewModel>
    {
        public ActivePickersCheckersDialog()
        {
            InitializeComponent();
        }

        public override void Initialize(ActivePickersCheckersViewModel param)
        {
            DataContext = param;
        }

        /// <summary>
        /// Runs synchronously through Initialize and returns an already completed task, so awaiting
        /// it never yields.
        /// </summary>
        public override Task InitializeAsync(ActivePickersCheckersViewModel param)
        {
            Initialize(param);

            return Task.CompletedTask;
        }

    }
}
