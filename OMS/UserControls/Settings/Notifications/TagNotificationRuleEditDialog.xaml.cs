namespace OMS.UserControls.Settings.Notifications
{
    using OMS.View.Core.Controls.Dialog;
    using OMS.ViewModels.Settings.Notifications;
    using System.Threading.Tasks;

    /// <summary>
    /// Interaction logic for TagNotificationRuleEditDialog.xaml
    /// </summary>
    public partial class TagNotificationRuleEditDialog : BaseDialogContent<TagNotificationRuleEditModel>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TagNotificationRuleEditDialog"/> class.
        /// </summary>
        public TagNotificationRuleEditDialog()
        {
            // Builds the XAML tree only; the binding source is supplied later by InitializeAsync.
            this.InitializeComponent();
        }

        /// <inheritdoc />
        public override Task InitializeAsync(TagNotificationRuleEditModel param)
        {
            // The passed model becomes the binding source as is, so edits go straight into it; a
            // null model leaves the bindings with no source.
            this.DataContext = param;
            // Nothing is awaited, so the dialog is ready as soon as this returns.
            return Task.CompletedTask;
        }
    }
}
