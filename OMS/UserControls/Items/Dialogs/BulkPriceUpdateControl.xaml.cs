/*
 * Code-behind for a BaseChildControl subclass that only loads its XAML markup through
 * InitializeComponent.
 */
using OMS.View.Core.UserControls.Base;
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.Items.Dialogs
{
    public partial class BulkPriceUpdateControl : BaseChildControl
    {
        public BulkPriceUpdateControl()
        {
            InitializeComponent();
        }
    }
}
