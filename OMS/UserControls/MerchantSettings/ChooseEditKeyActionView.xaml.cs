using System.Windows;

namespace OMS.UserControls.MerchantSettings
{
    /// <summary>
    /// The edit-key question window of the merchant settings.
    /// </summary>
    public partial class ChooseEditKeyActionView : Window
    {
        public ChooseEditKeyActionView()
        {
            InitializeComponent();
        }
    }
}
