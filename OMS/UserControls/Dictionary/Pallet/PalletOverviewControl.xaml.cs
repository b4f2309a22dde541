/*
 * Code-behind for the pallet overview view; its only work is loading the XAML component in the
 * constructor.
 */
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.Dictionary.Pallet
{
    /// <summary>
    /// Interaction logic for PalletOverviewControl.xaml
    /// </summary>
    public partial class PalletOverviewControl
    {
        public PalletOverviewControl()
        {
            InitializeComponent();
        }
    }
}
