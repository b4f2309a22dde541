/*
 * Code-behind for the saved catalogs tab, a plain UserControl whose constructor only loads its
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;

using DevExpress.Xpf.Grid;


namespace OMS.UserControls.CrmInventoryOverview
{
	/// <summary>
	/// Interaction logic for SavedCatalogsTabControl.xaml
	/// </summary>
	public partial class SavedCatalogsTabControl : UserControl
	{
		public SavedCatalogsTabControl()
		{
			// Named elements are usable only after this line.
			this.InitializeComponent();
		}
	}
}
