namespace OMS.UserControls.Settings.Notifications
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for TagNotificationSettingsControl.xaml
    /// </summary>
    public partial class TagNotificationSettingsControl : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TagNotificationSettingsControl"/> class.
        /// </summary>
        public TagNotificationSettingsControl()
        {
            // Everything this control shows is declared in its XAML; the constructor only builds
            // that tree.
            this.InitializeComponent();
        }
    }
}
