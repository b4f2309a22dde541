using OMS.ViewModels.Settings.Notifications;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace OMS.UserControls.Settings.OrderSettings
{
    /// <summary>
    /// Interaction logic for OrderSettingsTab.xaml
    /// </summary>
    public partial class OrderSettingsTab : UserControl
    {
        /// <summary>
        ///     Indicates whether the tab control has been loaded initially..
        /// </summary>
        private bool _initialized;

        /// <summary>
        ///     Initializes a new instance of the OrderSettingsTab class.
        /// </summary>
        public OrderSettingsTab()
        {
            // Hooked after InitializeComponent so OrdersTabControl exists by the time OnLoaded
            // reads it.
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(OnLoaded);
        }

        /// <summary>
        ///     Fires after the page has been loaded and initializes all column edit controls by emulating showing each tab once.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event that was triggered.</param>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again each time the control re-enters the visual tree; the flag
            // keeps the tab walk to the first load only.
            if (!_initialized)
            {
                _initialized = true;
                // Selecting each tab and forcing a layout pass makes the tab control build that
                // tab's content, so every sub-tab's controls exist before the user opens it.
                for (var i = 0; i < OrdersTabControl.Items.Count; i++)
                {
                    OrdersTabControl.SelectedIndex = i;
                    OrdersTabControl.UpdateLayout();
                }

                // Returns to the first tab so the walk leaves no visible trace of which tab was
                // selected last.
                OrdersTabControl.SelectedIndex = 0;
            }
        }

        /// <summary>
        ///     Checks if the current character is a letter and does not allow to put it if it is not a letter.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event that was triggered.</param>
        private void OnlyLettersPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Only the first character of the composed text is tested, and only ASCII letters
            // pass; empty text or non-Latin letters are rejected.
            if (!System.Text.RegularExpressions.Regex.IsMatch(e.Text, "^[a-zA-Z]"))
            {
                // Marking the event handled stops the text from reaching the field.
                e.Handled = true;
            }
        }
    }
}
