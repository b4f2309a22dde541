using OMS.View.Core;
using OMS.View.Core.Controls.AutoComplete;
using OMS.ViewModels.Items;
using System.Windows;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Items.Edit;

namespace OMS.UserControls.Items;

public partial class ItemEditControl : BaseChildControl
{
    /// <summary>
    /// Hosted as a child window through BaseChildControl; the constructor only loads the markup.
    /// </summary>
    public ItemEditControl()
    {
        InitializeComponent();
    }
}
