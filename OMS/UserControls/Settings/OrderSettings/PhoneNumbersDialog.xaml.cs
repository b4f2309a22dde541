namespace OMS.UserControls.Settings.OrderSettings
{
    using OMS.View.Core.Controls.Dialog;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for PhoneNumbersDialog.xaml
    /// </summary>
    public partial class PhoneNumbersDialog : BaseDialogContent<object>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PhoneNumbersDialog"/> class.
        /// </summary>
        public PhoneNumbersDialog()
        {
            // Dialog content with an object parameter; all visible behaviour comes from the XAML
            // built here.
            this.InitializeComponent();
        }
    }
}
