/*
 * Code-behind for a BaseChildControl edit view with no RoleAccess attribute; the constructor only
 * loads its XAML.
 */
using OMS.Client.Data;
using OMS.View.Core.UserControls.Base;
using System.Windows;

namespace OMS.UserControls.Dictionary
{
    /// <summary>
    /// Interaction logic for VendorContactGroupEditWindow.xaml
    /// </summary>
    public partial class VendorContactGroupEditWindow : BaseChildControl
    {
        public VendorContactGroupEditWindow()
        {
            // Loads the generated markup.
            InitializeComponent();
        }
    }
}
