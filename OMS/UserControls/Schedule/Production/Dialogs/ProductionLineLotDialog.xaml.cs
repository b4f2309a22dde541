using OMS.View.Core.UserControls.Base;
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.Schedule.Production.Dialogs
{
    /// <summary>
    /// Interaction logic for ProductionLineLotDialog.xaml
    /// </summary>
    public partial class ProductionLineLotDialog : BaseChildControl
    {
        /// <summary>
        /// Dialog for entering a lot number; it derives from BaseChildControl rather than
        /// UserControl.
        /// </summary>
        public ProductionLineLotDialog()
        {
            // Must precede the Loaded hook so LotNumberTbx exists when the handler runs.
            InitializeComponent();

            // Focus is deferred to Loaded because a control cannot take focus before it is in the
            // visual tree.
            Loaded += (sender, args) => {
                //Focus on the text box when the dialog is shown
                LotNumberTbx.Focus();

            };
        }

    }
}
