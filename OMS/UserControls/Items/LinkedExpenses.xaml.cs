/*
 * WPF code-behind deriving from BaseChildControl; its constructor only loads the matching XAML
 * layout and attaches no handlers of its own.
 */
using OMS.ViewModels.Item;
using OMS.View.Core.Managers;
using OMS.View.Core.UserControls.Base;
using System.Windows.Controls;

namespace OMS.UserControls.Items
{
    /// <summary>
    /// Interaction logic for LinkedExpenses.xaml
    /// </summary>
    public partial class LinkedExpenses : BaseChildControl
    {
        public LinkedExpenses()
        {
            InitializeComponent();
        }
    }
}
