using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Packing;

/// <summary>
/// Interaction logic for CreatePackingTaskDialogControl.xaml
/// </summary>
public partial class CreatePackingTaskDialogControl : BaseChildControl
{
    /// <summary>
    /// InitializeComponent must run before any named element from the XAML is touched.
    /// </summary>
    public CreatePackingTaskDialogControl()
    {
        InitializeComponent();
    }
}
