/*
 * Code-behind for the pallet overview detail view; its only work is loading the XAML component in
 * the constructor.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Dictionary.Pallet
{
    /// <summary>
    /// Interaction logic for PalletOverviewDetailControl.xaml
    /// </summary>
    public partial class PalletOverviewDetailControl
    {
        public PalletOverviewDetailControl()
        {
            InitializeComponent();
        }
    }
}
