/*
 * Code-behind for a panel deriving directly from WPF UserControl rather than BaseChildControl; the
 * constructor only loads its XAML.
 */
using OMS.Controls;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using OMS.Client.Data;

namespace OMS.UserControls.EcommerceShippingSchedule.DetailedPanels
{
    public partial class EcommercePackageDetailsDetailedPanel : UserControl
    {
        //-----------------------------
        // INITIALISATION
        //-----------------------------
        public EcommercePackageDetailsDetailedPanel()
        {
            // Creates the elements named in the XAML before anything uses them.
            InitializeComponent();
        }
    }
}
