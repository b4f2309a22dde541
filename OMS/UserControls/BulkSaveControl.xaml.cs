using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls
{
    /// <summary>
    /// Interaction logic for BulkSaveControl.xaml
    /// </summary>
    public partial class BulkSaveControl : BaseChildControl
    {
        /// <summary>
        /// Child control for bulk save; content is defined in XAML.
        /// </summary>
        public BulkSaveControl()
        {
            InitializeComponent();
        }
    }
}
