namespace OMS.UserControls.Bill.List
{
    /// <summary>
    /// Interaction logic for BillListFilterControl.xaml
    /// </summary>
    public partial class BillListFilterControl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Loads the XAML; the filter logic is driven through bindings.
        /// </summary>
        public BillListFilterControl()
        {
            InitializeComponent();
        }
    }
}
