/*
 * Code-behind for a BaseChildControl-derived control. Its constructor only builds the
 * markup-defined content through InitializeComponent, and the class adds no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.ItemLocations
{
    /// <summary>
    ///     Interaction logic for ItemLocationsListWindow.xaml
    /// </summary>
    public partial class ItemLocationsListWindow : BaseChildControl
    {
        public ItemLocationsListWindow()
        {
            InitializeComponent();
        }
    }
}
