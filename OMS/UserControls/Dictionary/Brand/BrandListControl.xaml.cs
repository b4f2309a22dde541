/*
 * Brand list code-behind that only builds its XAML-defined content.
 */
namespace OMS.UserControls.Dictionary.Brand;

public partial class BrandListControl
{
    public BrandListControl()
    {
        InitializeComponent();
    }
}
