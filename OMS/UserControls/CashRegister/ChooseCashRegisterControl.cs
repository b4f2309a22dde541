/*
 * Child control marked with OfflineAccess; its constructor only builds the markup-defined layout.
 */
namespace OMS.UserControls.CashRegister;

using OMS.Shared.Common.Attributes;
using OMS.View.Core.UserControls.Base;

[OfflineAccess]
public partial class ChooseCashRegisterControl : BaseChildControl
{
    public ChooseCashRegisterControl()
    {
        InitializeComponent();
    }
}
