namespace OMS.UserControls.CrmInventoryOverview
{
    /// <summary>
    /// Interaction logic for SavedCatalogsView.xaml
    /// </summary>
    public partial class SavedCatalogsView : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Builds the empty view from the XAML.
        /// </summary>
        public SavedCatalogsView()
        {
            InitializeComponent();
        }
    }
}
