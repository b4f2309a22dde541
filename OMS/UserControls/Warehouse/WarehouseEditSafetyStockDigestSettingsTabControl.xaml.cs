/*
 * Code-behind whose constructor just loads the XAML-defined layout; nothing else is declared, so
 * the visible content and behaviour come from markup.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Warehouse
{
    /// <summary>
    /// Interaction logic for WarehouseEditSafetyStockDigestSettingsTabControl.xaml
    /// </summary>
    public partial class WarehouseEditSafetyStockDigestSettingsTabControl : UserControl
    {
        public WarehouseEditSafetyStockDigestSettingsTabControl()
        {
            InitializeComponent();
        }
    }
}
