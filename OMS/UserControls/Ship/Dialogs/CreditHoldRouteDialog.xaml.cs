/*
 * Dialog content typed on object with no logic; the constructor calls base, then loads its XAML
 * layout.
 */
using OMS.View.Core.Controls.Dialog;

namespace OMS.UserControls.Ship.Dialogs
{
    public partial class CreditHoldRouteDialog : BaseDialogContent<object>
    {
        public CreditHoldRouteDialog() : base()
        {
            this.InitializeComponent();
        }
    }
}
