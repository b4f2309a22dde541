using System.Windows;
using System.Windows.Controls;
using OMS.Models.CommonModels;
using OMS.Quoting.Types;
using OMS.UserControls.CrmInventoryOverview.Dialogs;
using OMS.UserControls.CrmInventoryOverview.ViewModels;
using OMS.UserControls.CrmInventoryOverview.Core;
using OMS.UserControls.TimeStamps;
using OMS.UserControls.CrmInventoryOverview.Contracts;
using OMS.Utils;
using OMS.ViewModels.Base.Logging;

namespace OMS.UserControls.CrmInventoryOverview
{
    /// <summary>
    /// Interaction logic for CrmInventoryOverviewWindow.xaml
    /// </summary>
    public partial class CrmInventoryOverviewWindow : View.Core.UserControls.Base.BaseChildControl
	{
		/// <summary>
		/// This is a BaseChildControl rather than a Window, and its XAML root is named window.
		/// </summary>
		public CrmInventoryOverviewWindow()
		{
			// Loads the XAML body, which is an empty Grid.
			this.InitializeComponent();
		}
    }
}
