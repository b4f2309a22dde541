/*
 * Code-behind for a plain UserControl whose constructor only loads the XAML-defined content
 * through InitializeComponent; it declares no properties, handlers or state of its own.
 */
using System.Windows;
using System.Windows.Controls;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.SaleOrder.CreateRequirements;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Locators;

namespace OMS.Measurements.UserControls
{
    /// <summary>
    /// Interaction logic for ItemConfigurationSelectorControl.xaml
    /// </summary>
    public partial class ItemConfigurationSelectorControl : UserControl
    {
        public ItemConfigurationSelectorControl()
        {
            InitializeComponent();
        }
    }
}
