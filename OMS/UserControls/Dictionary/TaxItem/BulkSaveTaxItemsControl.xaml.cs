using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Dictionary.TaxItem;
/// <:description>
/// Interaction logic for BulkSaveTaxItemsControl.xaml
/// </:description>
public partial class BulkSaveTaxItemsControl : BaseChildControl
{
    /// <summary>
    /// Builds the tree declared in BulkSaveTaxItemsControl.xaml; no extra setup runs here.
    /// </summary>
    public BulkSaveTaxItemsControl()
    {
        InitializeComponent();
    }
}
