/*
 * ItemEditControl is a BaseChildControl that adds no members; its constructor only loads the XAML.
 */
using OMS.View.Core;
using OMS.View.Core.Controls.AutoComplete;
using System.Windows;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Items;

public partial class ItemEditControl : BaseChildControl
{
    public ItemEditControl()
    {
        InitializeComponent();
    }
}
