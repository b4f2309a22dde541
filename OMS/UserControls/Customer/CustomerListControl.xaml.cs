using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Customer
{
	/// <summary>
	/// Interaction logic for CustomerListControl.xaml
	/// </summary>
	public partial class CustomerListControl : BaseChildControl
    {
        public CustomerListControl()
        {
            // Loads the XAML-defined layout; named elements from the markup are null until this
            // has run.
            this.InitializeComponent();
        }
    }
}
