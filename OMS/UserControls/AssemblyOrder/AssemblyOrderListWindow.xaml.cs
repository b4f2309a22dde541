/*
 * Construction loads the XAML layout, and nothing else happens here: no fields, handlers or
 * overrides beyond BaseChildControl.
 */
using OMS.View.Core.UserControls.Base;
using System.Windows.Controls;

namespace OMS.UserControls.AssemblyOrder
{
    /// <summary>
    /// Interaction logic for AssemblyOrderListWindow.xaml
    /// </summary>
    public partial class AssemblyOrderListWindow : BaseChildControl
    {
        #region Constructors

        public AssemblyOrderListWindow()
        {
            // Builds the element tree declared in the paired XAML file.
            this.InitializeComponent();
        }

        #endregion
    }
}
