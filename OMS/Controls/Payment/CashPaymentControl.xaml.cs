/*
 * Handles keyboard input and focus for the cash entry panel. Escape runs the inherited close
 * command, and Enter in the CashAmount box runs the accept button's command. After an accept or
 * when the panel becomes visible, focus returns to the box with its text selected, so the next
 * amount can be typed straight over it.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace OMS.Controls.Payment
{
    /// <summary>
    /// Interaction logic for CashPaymentControl.xaml
    /// </summary>
    public partial class CashPaymentControl : BasePaymentPartControl
    {
        public CashPaymentControl()
        {
            InitializeComponent();
            IsVisibleChanged += OnIsVisibleChanged;
            PreviewKeyDown += OnPreviewKeyDown;
            CashAmount.PreviewKeyDown += OnCashAmountPreviewKeyDown;
            AcceptButton.Click += OnAcceptButtonClick;
        }

        /// <summary>
        /// PreviewKeyDown tunnels from this control down to the focused child, so marking Escape
        /// handled here stops it from reaching the box.
        /// </summary>
        private void OnPreviewKeyDown(object sender, KeyEventArgs args)
        {
            if (args.Key == Key.Escape)
            {
                args.Handled = true;
                ClosePanelCommand.Execute(null);
            }
        }

        private void OnCashAmountPreviewKeyDown(object sender, KeyEventArgs args)
        {
            if (args.Key == Key.Enter)
            {
                args.Handled = true;

                // Executing the command directly does not raise Click, so the delayed refocus in
                // OnAcceptButtonClick does not run on this path. Focus is restored here instead,
                // and only when the command was allowed to run.
                if (AcceptButton.Command.CanExecute(null))
                {
                    AcceptButton.Command.Execute(null);
                    CashAmount.Focus();
                    CashAmount.SelectAll();
                }
            }
        }

        private async void OnAcceptButtonClick(object sender, RoutedEventArgs routedEventArgs)
        {
            await Task.Delay(200);
            CashAmount.Focus();
            CashAmount.SelectAll();
        }

        private async void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            if ((bool)args.NewValue == true)
            {
                // The await yields without blocking the UI thread, and the focus calls run on it
                // once the 100 ms have passed.
                await Task.Delay(100);
                CashAmount.Focus();
                CashAmount.SelectAll();
            }
        }
    }
}
