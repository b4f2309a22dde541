using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using OMS.View.Core.Windows.Base;

namespace OMS.UserControls.EcommerceShippingSchedule.Dialogs
{
    /// <summary>
    /// The dialog of the e-commerce shipping schedule that assigns a total weight to the selected
    /// ship orders. Its view model saves and closes it with a true result.
    /// </summary>
    public partial class ShipOrderTotalWeightDialogWindow : BaseWindow, IDisposable
    {
        public ShipOrderTotalWeightDialogWindow()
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

        /// <summary>
        /// Lets go of the view model.
        /// </summary>
        public void Dispose()
        {
            DataContext = null;
        }
    }
}
