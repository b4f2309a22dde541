/*
 * Code-behind for a WPF user control whose constructor only builds its XAML-defined visual tree.
 */
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.Items.ExpenseTemplate
{
    public partial class ItemExpenseTemplatesListControl : UserControl
    {
        public ItemExpenseTemplatesListControl()
        {
            InitializeComponent();
        }
    }
}
