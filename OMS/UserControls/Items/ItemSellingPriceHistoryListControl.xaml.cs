/*
 * ItemSellingPriceHistoryListControl is a BaseChildControl with no members of its own beyond this
 * constructor.
 */
using DevExpress.Xpf.Printing;
using OMS.View.Core.UserControls.Base;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using OMS.View.Core;
namespace OMS.UserControls.Items
{
    /// <summary>
    /// Interaction logic for ItemSellingPriceHistoryListControl.xaml
    /// </summary>
    public partial class ItemSellingPriceHistoryListControl : BaseChildControl
    {
        public ItemSellingPriceHistoryListControl()
        {
            // Builds the XAML element tree; named elements are null until it runs.
            InitializeComponent();
        }
    }
}
