using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Orders.SaleOrder
{
	/// <summary>
	/// Логика взаимодействия для SaleOrderActionsManagerWindow.xaml
	/// </summary>
	public partial class SaleOrderActionsManagerWindow
	{
		#region Constructor

		/// <summary>
		/// Initializes new instance of the SaleOrderActionsManagerWindow class.
		/// </summary>
		public SaleOrderActionsManagerWindow()
		{
			// Loads the window's XAML; all actions are bound in markup.
			InitializeComponent();
		}

		#endregion
	}
}
