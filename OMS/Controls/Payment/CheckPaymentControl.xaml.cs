/*
 * Code-behind for a check payment panel that manages keyboard focus for fast entry. Escape closes
 * the panel through ClosePanelCommand, Enter in CheckAmount moves focus onward, and Enter in
 * CheckNumber runs the accept button's command. Whenever the panel becomes visible or a check is
 * accepted, focus returns to CheckAmount with its text selected, ready for the next check.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Threading.Tasks;
using DevExpress.Xpf.Editors;

namespace OMS.Controls.Payment
{
    /// <summary>
    /// Interaction logic for CheckPaymentControl.xaml
    /// </summary>
    public partial class CheckPaymentControl
    {
        #region Constructors

        public CheckPaymentControl()
            : base()
        {
            this.InitializeComponent();
            this.IsVisibleChanged += OnIsVisibleChanged;
            this.PreviewKeyDown += OnPreviewKeyDown;
            this.CheckAmount.PreviewKeyDown += OnCheckAmountPreviewKeyDown;
            this.CheckNumber.PreviewKeyDown += OnCheckNumberPreviewKeyDown;
            this.AcceptButton.Click += AcceptButtonOnClick;
        }

        #endregion Constructors

        #region Private Methods

        /// <summary>
        /// Handled in the preview (tunnelling) phase, so Escape closes the panel even when a child
        /// editor has focus.
        /// </summary>
        private void OnPreviewKeyDown(object sender, KeyEventArgs args)
        {
            if (args.Key == Key.Escape)
            {
                args.Handled = true;
                this.ClosePanelCommand.Execute(null);
            }
        }

        /// <summary>
        /// Enter acts like Tab here: focus moves to the next element in tab order, normally the
        /// check number.
        /// </summary>
        private void OnCheckAmountPreviewKeyDown(object sender, KeyEventArgs args)
        {
            if (args.Key == Key.Enter)
            {
                args.Handled = true;
                this.CheckAmount.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }

        /// <summary>
        /// Enter submits the check only when the command allows it; if CanExecute is false the key
        /// is swallowed and focus stays put.
        /// </summary>
        private void OnCheckNumberPreviewKeyDown(object sender, KeyEventArgs args)
        {
            if (args.Key == Key.Enter)
            {
                args.Handled = true;

                if (this.AcceptButton.Command.CanExecute(null))
                {
                    this.AcceptButton.Command.Execute(null);
                    // Calling Command.Execute does not raise Click, so AcceptButtonOnClick does
                    // not run; focus is reset here directly.
                    this.CheckAmount.Focus();
                    this.CheckAmount.SelectAll();
                }
            }
        }

        /// <summary>
        /// Only reacts when the panel becomes visible (NewValue true); hiding it does nothing.
        /// </summary>
        private async void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            if ((bool)args.NewValue)
            {
                // The 100 ms wait defers focusing to a later dispatcher turn instead of running it
                // inside the visibility change notification.
                await Task.Delay(100);
                this.CheckAmount.Focus();
                this.CheckAmount.SelectAll();
            }
        }

        /// <summary>
        /// Runs on a mouse click alongside the button's command; after 200 ms it puts the caret
        /// back in CheckAmount for the next entry.
        /// </summary>
        private async void AcceptButtonOnClick(object sender, RoutedEventArgs routedEventArgs)
        {
            await Task.Delay(200);
            this.CheckAmount.Focus();
            this.CheckAmount.SelectAll();
        }

        #endregion Private Methods
    }
}
