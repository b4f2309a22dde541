namespace OMS.UserControls.CartonCBMRules;

using OMS.View.Core.UserControls.Base;

/// <summary>
/// Interaction logic for PiecesPerUnitControl.xaml
/// </summary>
public partial class PiecesPerUnitControl : BaseChildControl
{
    /// <summary>
    /// Code-behind only loads the XAML; this control adds no behaviour of its own.
    /// </summary>
    public PiecesPerUnitControl()
    {
        InitializeComponent();
    }
}
