/*
 * Child control code-behind whose constructor only loads its XAML content.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Workorder;

public partial class WorkorderPrintWindow : BaseChildControl
{
    public WorkorderPrintWindow()
    {
        InitializeComponent();
    }
}
