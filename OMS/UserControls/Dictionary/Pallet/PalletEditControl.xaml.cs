/*
 * Code-behind for the pallet edit view; its constructor only loads the XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.ViewModels.Dictionary.Pallet;

namespace OMS.UserControls.Dictionary.Pallet;

public partial class PalletEditControl
{
    public PalletEditControl()
    {
        InitializeComponent();
    }
}
