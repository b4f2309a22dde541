/*
 * Code-behind for a BaseChildControl subclass whose constructor only loads the layout declared in
 * XAML.
 */
using OMS.View.Core.UserControls.Base;
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.Items.Dialogs
{
    public partial class BulkSaveItemsControl : BaseChildControl
    {
        public BulkSaveItemsControl()
        {
            InitializeComponent();
        }
    }
}
