using OMS.View.Core.UserControls.Base;
// ReSharper disable RedundantNameQualifier

namespace OMS.UserControls.Dictionary.UnitOfMeasureSet;
/// <:description>
/// Interaction logic for UnitOfMeasureSetListWindow.xaml
/// </:description>
public partial class UnitOfMeasureSetListWindow : BaseChildControl
{
    /// <summary>
    /// Despite its name, this derives from BaseChildControl; InitializeComponent builds its markup.
    /// </summary>
    public UnitOfMeasureSetListWindow()
    {
        InitializeComponent();
    }
}
