using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Packing;

/// <summary>
/// Interaction logic for CaseAllocationControl.xaml
/// </summary>
public partial class CaseAllocationControl : BaseChildControl
{
    /// <summary>
    /// InitializeComponent loads the XAML; named elements exist only after it returns.
    /// </summary>
    public CaseAllocationControl()
    {
        InitializeComponent();
    }
}
