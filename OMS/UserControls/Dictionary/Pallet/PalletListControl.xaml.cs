/*
 * Code-behind for the pallet list view, doing nothing beyond loading its XAML.
 */
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using System.Windows.Controls;

namespace OMS.UserControls.Dictionary.Pallet;

public partial class PalletListControl
{
    public PalletListControl()
    {
        InitializeComponent();
    }
}
