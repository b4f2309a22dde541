/*
 * Code-behind that only loads the dialog's XAML layout and adds no logic of its own.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Dictionary.CustomDictionary.Dialogs;

/// <summary>
/// Interaction logic for AddCustomDictionaryValueDialogWindow.xaml
/// </summary>
public partial class AddCustomDictionaryValueDialogWindow : BaseChildControl
{
    public AddCustomDictionaryValueDialogWindow()
    {
        // Elements named in the markup exist only after this call returns.
        InitializeComponent();
    }
}
