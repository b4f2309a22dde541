/*
 * Dialog code-behind that takes a list of validation error strings as its parameter and closes
 * with a null result on cancel.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using OMS.View.Core.Controls.Dialog;

namespace OMS.UserControls;

public partial class ValidationInfoDialog : BaseDialogContent<object>
{
    public ValidationInfoDialog()
    {
        InitializeComponent();
    }

    public List<string> ValidationErrorMessages { get; set; }
    
    public override void Initialize(object param)
    {
        // A parameter that is not a List<string> leaves the messages unchanged, which is null at
        // first.
        if (param is List<string> list)
        {
            ValidationErrorMessages = list;
        }
    }

    public override Task InitializeAsync(object param)
    {
        Initialize(param);

        return Task.CompletedTask;
    }

    private void OnCancelClick(object sender, RoutedEventArgs e)
    {
        DialogContainer.SetResult(null);
    }
}
