using System.Windows.Controls;
using OMS.View.Core.UserControls.Base;
// ReSharper disable RedundantNameQualifier

namespace OMS.UserControls.Dictionary.TruckType;
/// <:description>
/// Interaction logic for TruckTypeListControl.xaml
/// </:description>
public partial class TruckTypeListControl : BaseChildControl
{
    /// <summary>
    /// Builds the tree declared in TruckTypeListControl.xaml; no other setup happens in
    /// code-behind.
    /// </summary>
    public TruckTypeListControl()
    {
        InitializeComponent();
    }
}
