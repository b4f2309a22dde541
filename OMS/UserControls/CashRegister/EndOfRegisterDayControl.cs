/*
 * Child control whose constructor only builds its markup layout.
 */
namespace OMS.UserControls.CashRegister;


using OMS.View.Core.UserControls.Base;

public partial class EndOfRegisterDayControl : BaseChildControl
{
    public EndOfRegisterDayControl()
    {
        InitializeComponent();
    }
}
