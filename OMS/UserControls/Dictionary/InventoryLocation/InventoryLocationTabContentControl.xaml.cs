/*
 * Code-behind for a XAML tab content view; the constructor loads the markup and nothing else runs
 * here.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Dictionary.InventoryLocation
{
    /// <summary>
    /// Interaction logic for InventoryLocationTabContentControl.xaml
    /// </summary>
    public partial class InventoryLocationTabContentControl : BaseChildControl
    {
        public InventoryLocationTabContentControl()
        {
            // Builds the visual tree from the XAML.
            InitializeComponent();
        }
    }
}
