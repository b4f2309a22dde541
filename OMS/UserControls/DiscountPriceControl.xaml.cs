/*
 * The code-behind of this BaseChildControl does nothing but load the layout defined in its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Notes;

namespace OMS.UserControls
{
    /// <summary>
    /// Interaction logic for DiscountPriceControl.xaml
    /// </summary>
    public partial class DiscountPriceControl : BaseChildControl
    {
        public DiscountPriceControl()
        {
            InitializeComponent();
        }
    }
}
