using OMS.View.Core.Managers;
using OMS.View.Core.UserControls.Base;
using System.Windows.Controls;
using System.Windows.Input;
using System.Text.RegularExpressions;

namespace OMS.UserControls.Items;

public partial class PrintItemLabelsControl
{
    public PrintItemLabelsControl()
    {
        InitializeComponent();
    }

    /// <summary>
    /// This function validate the quantity to load control.
    /// only digits are allowed.
    /// </summary>
    /// <param name="sender">control sender</param>
    /// <param name="e">textbox event</param>
    private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
    {
        // Matches any run of non-digit characters, so text with even one non-digit is caught.
        Regex regex = new Regex("[^0-9]+");
        // Marking the input handled drops it before it reaches the text box, so only digits 0 to 9
        // get through; pasted text is not checked here.
        e.Handled = regex.IsMatch(e.Text);
    }
}
