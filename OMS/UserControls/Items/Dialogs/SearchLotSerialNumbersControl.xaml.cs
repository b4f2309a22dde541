/*
 * Code-behind for a BaseChildControl subclass whose constructor only builds the layout declared in
 * XAML, leaving behavior to the markup and its bindings.
 */
using OMS.View.Core.UserControls.Base;
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.Items.Dialogs
{
    /// <summary>
    /// Interaction logic for SearchLotSerialNumbersControl.xaml
    /// </summary>
    public partial class SearchLotSerialNumbersControl : BaseChildControl
    {
        public SearchLotSerialNumbersControl()
        {
            InitializeComponent();
        }
    }
}
