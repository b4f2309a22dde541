/*
 * Code-behind deriving from BaseChildControl; the constructor runs InitializeComponent to build
 * the XAML layout and does nothing else.
 */
using System.Windows.Controls;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Items
{
    /// <summary>
    /// Interaction logic for QuickAddItemControl.xaml
    /// </summary>
    public partial class QuickAddItemControl : BaseChildControl
    {
        public QuickAddItemControl()
        {
            InitializeComponent();
        }
    }
}
