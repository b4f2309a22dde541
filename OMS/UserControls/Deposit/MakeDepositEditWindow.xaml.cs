/*
 * Deposit edit window code-behind that only builds its markup-defined UI.
 */
using OMS.View.Core.Controls.AutoComplete;

namespace OMS.UserControls.Deposit;

public partial class MakeDepositEditWindow
{
    public MakeDepositEditWindow()
    {
        InitializeComponent();
    }
}
