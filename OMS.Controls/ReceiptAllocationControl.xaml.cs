using System.Windows.Controls;

namespace OMS.Controls
{
    /// <summary>
    /// Interaction logic for ReceiptAllocationControl.xaml
    /// </summary>
    public partial class ReceiptAllocationControl : UserControl
    {
        /// <summary>
        /// Hosts the receipt allocation view; the layout is empty.
        /// </summary>
        public ReceiptAllocationControl()
        {
            InitializeComponent();
        }
    }
}
