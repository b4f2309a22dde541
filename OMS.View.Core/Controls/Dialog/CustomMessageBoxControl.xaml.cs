/*
 * A message box shown as dialog content. Initialize stores the button set and labels, shows or
 * hides three buttons to match it. Each button's click handler maps the stored set to a
 * MessageBoxResult and passes it to DialogContainer.SetResult, which completes the dialog's task
 * and closes its window. DialogContainer must be set before any click, and DialogControl sets it
 * before initializing the content.
 */
using System.Threading.Tasks;
using System.Windows;

namespace OMS.View.Core.Controls.Dialog
{
    public partial class CustomMessageBoxControl : BaseDialogContent<MessageBoxButton>
    {
        private MessageBoxButton _messageBoxButton;

        public CustomMessageBoxControl()
        {
            this.InitializeComponent();
        }

        public override void Initialize(MessageBoxButton param)
        {
            _messageBoxButton = param;
            // Only YesNo, OKCancel and OK are handled; any other value leaves the buttons
            // untouched, and the click handlers then set no result.
            if (_messageBoxButton == MessageBoxButton.YesNo)
            {
                this.PositiveButton.Content = "Yes";
                this.NegativeButton.Content = "No";
                this.PositiveButton.Visibility = Visibility.Visible;
                this.NegativeButton.Visibility = Visibility.Visible;
                // Under YesNo a third Cancel button is shown, so this set can yield three results:
                // Yes, No or Cancel.
                this.CancelButton.Content = "Cancel";
                this.CancelButton.Visibility = Visibility.Visible;
            }
            else if (_messageBoxButton == MessageBoxButton.OKCancel)
            {
                this.PositiveButton.Content = "OK";
                this.NegativeButton.Content = "Cancel";
                this.PositiveButton.Visibility = Visibility.Visible;
                this.NegativeButton.Visibility = Visibility.Visible;
                this.CancelButton.Visibility = Visibility.Collapsed;
            }
            else if (_messageBoxButton == MessageBoxButton.OK)
            {
                this.PositiveButton.Content = "OK";
                this.PositiveButton.Visibility = Visibility.Visible;
                this.NegativeButton.Visibility = Visibility.Collapsed;
                this.CancelButton.Visibility = Visibility.Collapsed;
            }
        }

        public override Task InitializeAsync(MessageBoxButton param)
        {
            // DialogControl awaits this method rather than calling Initialize, so this override is
            // what actually applies the button set.
            this.Initialize(param);
            return Task.CompletedTask;
        }

        public override void SetMessage(string message)
        {
            this.Message.Text = message;
        }

        public override void SetSubMessage(string message)
        {
            // Null or empty collapses the sub message so it takes no space in the layout.
            if (string.IsNullOrEmpty(message))
            {
                this.SubMessage.Visibility = Visibility.Collapsed;
                return;
            }

            this.SubMessage.Visibility = Visibility.Visible;
            this.SubMessage.Text = message;
        }

        private void OkButton_OnClick(object sender, RoutedEventArgs e)
        {
            if (_messageBoxButton == MessageBoxButton.YesNo)
            {
                // SetResult throws unless the result is a TResult, so the dialog must be created
                // with a TResult that accepts a MessageBoxResult.
                DialogContainer.SetResult(MessageBoxResult.Yes);
            }
            else if (_messageBoxButton == MessageBoxButton.OK || _messageBoxButton == MessageBoxButton.OKCancel)
            {
                DialogContainer.SetResult(MessageBoxResult.OK);
            }
        }

        private void NegativeButton_OnClick(object sender, RoutedEventArgs e)
        {
            if (_messageBoxButton == MessageBoxButton.YesNo)
            {
                DialogContainer.SetResult(MessageBoxResult.No);
            }
            else if (_messageBoxButton == MessageBoxButton.OKCancel)
            {
                DialogContainer.SetResult(MessageBoxResult.Cancel);
            }
            else if (_messageBoxButton == MessageBoxButton.OK)
            {
                // Under OK this button is collapsed; a null here reaches the caller as
                // default(TResult).
                DialogContainer.SetResult(null);
            }
        }

        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            if (_messageBoxButton == MessageBoxButton.YesNo)
            {
                // Only YesNo shows this button, so under the other sets its click is ignored.
                DialogContainer.SetResult(MessageBoxResult.Cancel);
            }
        }
    }
}
