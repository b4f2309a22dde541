/*
 * Code-behind for a BaseChildControl whose constructor only loads the layout declared in its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Customer
{
    public partial class QuickAddCustomerWindow : BaseChildControl
    {
        #region Constructors and Destructor

        public QuickAddCustomerWindow()
        {
            // Builds the visual tree from the XAML file.
            this.InitializeComponent();
        }

        #endregion Constructors and Destructor
    }
}
