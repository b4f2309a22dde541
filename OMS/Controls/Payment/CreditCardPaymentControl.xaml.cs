/*
 * Code-behind for a credit card payment panel that keeps focus on the CardAmount editor. Escape
 * runs ClosePanelCommand, and Enter in CardAmount moves focus to the next element. Focus comes
 * back to CardAmount when the panel becomes visible, when the accept button is clicked, and when
 * CreditCardTypeControl raises AcceptButtonPressed after Enter confirms a card type.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Threading.Tasks;
using DevExpress.Xpf.Editors;

namespace OMS.Controls.Payment
{
    /// <summary>
    /// Interaction logic for CreditCardPaymentControl.xaml
    /// </summary>
    public partial class CreditCardPaymentControl
    {
        #region Constructors

        public CreditCardPaymentControl()
            : base()
        {
            this.InitializeComponent();
            this.IsVisibleChanged += OnIsVisibleChanged;
            this.PreviewKeyDown += OnPreviewKeyDown;
            this.CardAmount.PreviewKeyDown += OnCardAmountPreviewKeyDown;
            this.AcceptButton.Click += AcceptButtonOnClick;
            // The nested type control raises this event only after its AcceptCommand has run, so
            // the amount is refocused once the payment has been accepted.
            this.CreditCardTypeControl.AcceptButtonPressed.Add(OnAcceptButonPressedOnCreditCardTypeControl);
        }

        private void OnAcceptButonPressedOnCreditCardTypeControl(object sender, EventArgs eventArgs)
        {
            this.CardAmount.Focus();
            this.CardAmount.SelectAll();
        }

        private void OnPreviewKeyDown(object sender, KeyEventArgs args)
        {
            if (args.Key == Key.Escape)
            {
                args.Handled = true;
                this.ClosePanelCommand.Execute(null);
            }
        }

        /// <summary>
        /// Focus is moved at once, and the text is selected after 200 ms, the reverse of the check
        /// panel, which waits before doing both.
        /// </summary>
        private async void AcceptButtonOnClick(object sender, RoutedEventArgs routedEventArgs)
        {
            this.CardAmount.Focus();
            await Task.Delay(200);
            this.CardAmount.SelectAll();
        }

        private void OnCardAmountPreviewKeyDown(object sender, KeyEventArgs args)
        {
            if (args.Key == Key.Enter)
            {
                args.Handled = true;
                this.CardAmount.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }

        /// <summary>
        /// Mirrors the check panel: after a 100 ms wait on becoming visible, CardAmount is focused
        /// and its text is selected.
        /// </summary>
        private async void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            if ((bool)args.NewValue)
            {
                await Task.Delay(100);
                this.CardAmount.Focus();
                this.CardAmount.SelectAll();
            }
        }

        #endregion Constructors
    }
}
