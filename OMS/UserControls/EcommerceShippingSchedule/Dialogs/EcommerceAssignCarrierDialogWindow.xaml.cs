using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using OMS.View.Core.Windows.Base;

namespace OMS.UserControls.EcommerceShippingSchedule.Dialogs
{
    /// <summary>
    /// The dialog of the e-commerce shipping schedule that assigns a carrier, service and package
    /// type to the selected sale orders. Its view model saves and closes it with a true result.
    /// </summary>
    public partial class EcommerceAssignCarrierDialogWindow : BaseWindow
    {
        public EcommerceAssignCarrierDialogWindow()
        {
            InitializeComponent();
        }

        public object ViewModel
        {
            get => DataContext;
            set => DataContext = value;
        }

        /// <summary>
        /// Shows the dialog over the active window; true when it was saved.
        /// </summary>
        public new Task<bool> Show()
        {
            Owner = Application.Current.Windows.OfType<Window>().SingleOrDefault(x => x.IsActive) ?? Application.Current.MainWindow;
            return Task.FromResult(ShowDialog() == true);
        }
    }
}
