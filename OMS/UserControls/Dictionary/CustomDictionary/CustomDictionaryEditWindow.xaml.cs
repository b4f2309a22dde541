/*
 * Code-behind that only loads its XAML layout, with no logic of its own.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Dictionary.CustomDictionary;

/// <summary>
/// Interaction logic for CustomDictionaryEditWindow.xaml
/// </summary>
public partial class CustomDictionaryEditWindow : BaseChildControl
{
    public CustomDictionaryEditWindow()
    {
        // Named elements from the markup are created by this call.
        InitializeComponent();
    }
}
