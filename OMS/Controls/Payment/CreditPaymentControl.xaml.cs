/*
 * Code-behind for the credit payment panel; it calls InitializeComponent and exposes
 * ClosePanelCommand as a dependency property so the command can be supplied by binding.
 */
using System.Windows;
using System.Windows.Input;

namespace OMS.Controls.Payment
{
    /// <summary>
    /// Interaction logic for CreditPaymentControl.xaml
    /// </summary>
    public partial class CreditPaymentControl
    {
        #region Fields

        /// <summary>
        /// Defaults to null, so the panel has no close command until one is set or bound.
        /// </summary>
        public static readonly DependencyProperty ClosePanelCommandProperty =
            DependencyProperty.Register("ClosePanelCommand", typeof(ICommand), typeof(CreditPaymentControl), new PropertyMetadata(default(ICommand)));

        #endregion Fields

        #region Constructors

        public CreditPaymentControl()
            : base()
        {
            this.InitializeComponent();
        }

        #endregion Constructors

        #region Public Properties

        public ICommand ClosePanelCommand
        {
            get => (ICommand)GetValue(ClosePanelCommandProperty);
            set => SetValue(ClosePanelCommandProperty, value);
        }

        #endregion Public Properties
    }
}
