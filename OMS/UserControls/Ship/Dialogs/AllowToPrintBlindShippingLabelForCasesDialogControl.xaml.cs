/*
 * Dialog content typed on object that adds no logic: the constructor runs the BaseDialogContent
 * constructor, then loads the XAML-defined layout.
 */
using OMS.View.Core.Controls.Dialog;

namespace OMS.UserControls.Ship.Dialogs
{
    /// <summary>
    /// Interaction logic for AllowToPrintBlindShippingLabelForCasesDialogControl.xaml
    /// </summary>
    public partial class AllowToPrintBlindShippingLabelForCasesDialogControl : BaseDialogContent<object>
    {
        public AllowToPrintBlindShippingLabelForCasesDialogControl() : base()
        {
            this.InitializeComponent();
        }
    }
}
