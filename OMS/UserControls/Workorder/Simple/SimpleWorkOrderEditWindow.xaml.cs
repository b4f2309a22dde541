/*
 * Child control code-behind whose constructor only loads the XAML content.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Workorder.Simple;

public partial class SimpleWorkOrderEditWindow : BaseChildControl
{
    public SimpleWorkOrderEditWindow()
    {
        InitializeComponent();
    }
}
