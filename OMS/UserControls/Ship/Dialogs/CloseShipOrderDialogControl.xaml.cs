/*
 * Dialog content typed on object; the constructor calls the base constructor, then loads the XAML
 * layout, adding nothing else.
 */
using OMS.View.Core.Controls.Dialog;
using System.Windows;

namespace OMS.UserControls.Ship.Dialogs
{
    public partial class CloseShipOrderDialogControl : BaseDialogContent<object>
    {
        public CloseShipOrderDialogControl() : base()
        {
            this.InitializeComponent();
        }
    }
}
