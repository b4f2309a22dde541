/*
 * Code-behind for a tax code list view; constructing it builds the visual tree from XAML and
 * nothing more.
 */
using System.Windows.Controls;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Dictionary.TaxCode;
/// <:description>
/// Interaction logic for TaxCodeListControl.xaml
/// </:description>
public partial class TaxCodeListControl : BaseChildControl
{
    public TaxCodeListControl()
    {
        InitializeComponent();
    }
}
