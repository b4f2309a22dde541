/*
 * Dialog content typed on object that adds no behavior; the constructor only loads the
 * XAML-defined layout via InitializeComponent.
 */
using OMS.View.Core.Controls.Dialog;

namespace OMS.UserControls.Ship.Dialogs
{
    /// <summary>
    /// Interaction logic for CreateLtlPalletsDialogControl.xaml
    /// </summary>
    public partial class CreateLtlPalletsDialogControl : BaseDialogContent<object>
    {
        public CreateLtlPalletsDialogControl()
        {
            this.InitializeComponent();
        }
    }
}
