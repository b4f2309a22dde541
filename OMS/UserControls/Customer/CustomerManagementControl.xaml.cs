/*
 * Code-behind for a BaseChildControl that adds nothing to its base beyond loading its XAML-defined
 * layout.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Customer
{
    /// <summary>
    /// Interaction logic for CustomerManagementControl.xaml
    /// </summary>
    public partial class CustomerManagementControl : BaseChildControl
    {
        #region Constructors and Destructor

        public CustomerManagementControl()
        {
            // Loads the XAML content, so named elements exist only after this call.
            this.InitializeComponent();
        }

        #endregion Constructors and Destructor
    }
}
