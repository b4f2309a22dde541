/*
 * Code-behind for a payment panel that delays building its XAML content until half a second after
 * the control loads, then listens for the credit popup closing. When that popup closes while the
 * bound InvoiceBulkPaymentsViewModel still reports its credit confirmation popup open, the credit
 * button is checked again on the UI thread. Dependency properties expose header visibility,
 * subtotal visibility and the control mode to XAML.
 */
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Enums;
using OMS.ViewModels.Invoice.BulkPayments;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.Orders.SaleOrder
{
	/// <summary>
	/// Interaction logic for PaymentControl.xaml
	/// </summary>
	public partial class PaymentControl
	{

		public static readonly DependencyProperty HeaderVisibilityProperty =
			DependencyProperty.Register(
				"HeaderVisibility",
				typeof(Visibility),
				typeof(PaymentControl),
				new PropertyMetadata(Visibility.Visible));

		public static readonly DependencyProperty SubTotalBlockVisibilityProperty =
			DependencyProperty.Register(
				"SubTotalBlockVisibility",
				typeof(Visibility),
				typeof(PaymentControl),
				new PropertyMetadata(Visibility.Visible));

		public static readonly DependencyProperty ModeProperty =
			DependencyProperty.Register(
				"Mode",
				typeof(ControlMode),
				typeof(PaymentControl),
				new PropertyMetadata(ControlMode.Edit));

		public PaymentControl()
		{
			Loaded += OnLoaded;
		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			// Forget starts the delayed setup without awaiting it, and this runs on every Loaded
			// event; named elements such as CreditPopup stay null until InitializeComponent has
			// run.
			DelayedInitializeComponent().Forget();
		}

		protected async Task DelayedInitializeComponent()
		{
			await Task.Delay(500);
			InitializeComponent();

			if (CreditPopup != null)
			{
				CreditPopup.Closed += CreditPopup_Closed;
			}
		}

		private void CreditPopup_Closed(object sender, System.EventArgs e)
		{
			if ((this.DataContext as InvoiceBulkPaymentsViewModel)?.PaymentPanel?.PaymentViewModel?.CreditPaymentsViewModel?.IsConfirmationPopupOpened ?? false)
			{
				Task.Run(() => Dispatcher.Invoke(() => CreditButton.IsChecked = true));
			}
		}

		public Visibility HeaderVisibility
		{
			get => (Visibility)GetValue(HeaderVisibilityProperty);
			set => SetValue(HeaderVisibilityProperty, value);
		}

		public Visibility SubTotalBlockVisibility
		{
			get => (Visibility)GetValue(SubTotalBlockVisibilityProperty);
			set => SetValue(SubTotalBlockVisibilityProperty, value);
		}

		/// <summary>
		/// This is a plain getter, not a dependency property: a Collapsed subtotal block makes it
		/// Visible, while Visible or Hidden makes it Collapsed.
		/// </summary>
		public Visibility InvoicesBlockVisibility => SubTotalBlockVisibility == Visibility.Collapsed ? Visibility.Visible : Visibility.Collapsed;

		public ControlMode Mode
		{
			get => (ControlMode)GetValue(ModeProperty);
			set => SetValue(ModeProperty, value);
		}
	}
}
