/*
 * Builds and shows a modal input dialog of fixed size in a single call, then returns the typed
 * text on OK and "" on Cancel. The dialog holds a wrapping prompt, a text box preset to
 * defaultResponse, and OK and Cancel buttons. The form is disposed when the method returns, after
 * its text has been read.
 */
using System.Windows.Forms;

namespace xCore.Forms;

/// <summary>
/// Input box: returns the text entered, or "" when cancelled.
/// </summary>
public static class modInputBox
{
    public static string solvodexFormInputBox(string prompt, string title, string defaultResponse, int width, bool numericOnly, bool topMost)
    {
        using var form = new Form
        {
            Text = title,
            Width = width,
            Height = 180,
            TopMost = topMost,
            StartPosition = FormStartPosition.CenterScreen,
            FormBorderStyle = FormBorderStyle.FixedDialog,
            MaximizeBox = false,
            MinimizeBox = false
        };
        var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, Padding = new Padding(8) };
        // A MaximumSize height of 0 leaves the height unbounded, so a long prompt wraps at width -
        // 40 and the label grows downward.
        var label = new Label { Text = prompt, AutoSize = true, MaximumSize = new System.Drawing.Size(width - 40, 0) };
        var textBox = new TextBox { Text = defaultResponse, Width = width - 40 };
        // Control characters pass, so Backspace still works. For example, with "12" in the box and
        // the caret at 0, '-' is accepted and gives "-12", while a second '.' typed into "1.5" is
        // rejected.
        if (numericOnly)
        {
            // Digits, one decimal separator and a leading minus.
            textBox.KeyPress += (_, e) => e.Handled = !(char.IsControl(e.KeyChar) || char.IsDigit(e.KeyChar) || (e.KeyChar == '.' && !textBox.Text.Contains('.')) || (e.KeyChar == '-' && textBox.SelectionStart == 0 && !textBox.Text.Contains('-')));
        }
        var okButton = new Button { Text = "OK", DialogResult = DialogResult.OK };
        var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
        var buttons = new FlowLayoutPanel { AutoSize = true };
        buttons.Controls.AddRange(new Control[] { okButton, cancelButton });
        panel.Controls.AddRange(new Control[] { label, textBox, buttons });
        form.Controls.Add(panel);
        // Enter triggers OK and Escape triggers Cancel. Closing the window with its close box also
        // yields Cancel, so the method returns "".
        form.AcceptButton = okButton;
        form.CancelButton = cancelButton;

        return form.ShowDialog() == DialogResult.OK ? textBox.Text : "";
    }
}
