/*
 * This code-behind adds no logic to its BaseChildControl beyond loading the XAML layout through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Notes;

namespace OMS.UserControls
{
    /// <summary>
    /// Interaction logic for InventoryAdjustmentBasedCostControl.xaml
    /// </summary>
    public partial class InventoryAdjustmentBasedCostControl : BaseChildControl
    {
        public InventoryAdjustmentBasedCostControl()
        {
            InitializeComponent();
        }
    }
}
