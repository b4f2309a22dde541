/*
 * Code-behind for a BaseChildControl whose constructor only runs InitializeComponent to build its
 * markup.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Ship
{
    public partial class GenerateInvoiceDialog : BaseChildControl
    {
        public GenerateInvoiceDialog()
        {
            InitializeComponent();
        }
    }
}
