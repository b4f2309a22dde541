/*
 * Dialog content that fills an optional title, message and confirm-button label from an
 * ActionReasonInitModel. InitializeAsync does the same work synchronously and returns an already
 * completed task.
 */
using OMS.Domain.Models;
using OMS.View.Core.Controls.Dialog;
using System.Threading.Tasks;

namespace OMS.UserControls
{
    /// <summary>
    /// Interaction logic for ActionReasonDialogControl.xaml
    /// </summary>
    public partial class ActionReasonDialogControl : BaseDialogContent<ActionReasonInitModel>
    {
        public ActionReasonDialogControl()
        {
            InitializeComponent();
        }

        public override void Initialize(ActionReasonInitModel param)
        {
            // The title and message keep their XAML state unless given non-empty text, which also
            // makes them visible. The button label is replaced only by non-blank text.
            if (!string.IsNullOrEmpty(param.Title))
            {
                TitleTxt.Text = param.Title;
                TitleTxt.Visibility = System.Windows.Visibility.Visible;
            }

            if (!string.IsNullOrEmpty(param.Message))
            {
                MessageTxt.Text = param.Message;
                MessageTxt.Visibility = System.Windows.Visibility.Visible;
            }

            if (!string.IsNullOrWhiteSpace(param.ButtonName))
            {
                btnOk.Content = param.ButtonName;
            }
        }

        public override Task InitializeAsync(ActionReasonInitModel param)
        {
            Initialize(param);
            return Task.CompletedTask;
        }
    }
}
