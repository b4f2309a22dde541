/*
 * Code-behind for a child control that only loads its XAML.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS;

public partial class ColorDialog : BaseChildControl
{
    public ColorDialog()
    {
        InitializeComponent();
    }
}
