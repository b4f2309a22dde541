/*
 * A UserControl whose code-behind only builds the element tree declared in its XAML file.
 */
namespace OMS.UserControls.Bill.Edit
{
    /// <summary>
    /// Interaction logic for BillAdditionalStatusControl.xaml
    /// </summary>
    public partial class BillAdditionalStatusControl : System.Windows.Controls.UserControl
    {
        public BillAdditionalStatusControl()
        {
            InitializeComponent();
        }
    }
}
