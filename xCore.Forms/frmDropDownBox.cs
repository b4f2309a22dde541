/*
 * Shows a modal pick-one list. The constructor sets only the window's placement and chrome.
 * ShowDialog then builds the prompt, the list, an optional check box and a select button, sizes
 * them from its width and height arguments, and blocks until the form closes. ReturnValue changes
 * only when the dialog ends with OK while an entry is selected.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace xCore.Forms;

/// <summary>
/// Dialog with a prompt and a drop-down list; ReturnValue is the chosen entry, or "" when the
/// dialog is closed without choosing.
/// </summary>
public class frmDropDownBox : Form
{
    public string ReturnValue = "";

    public frmDropDownBox(bool topMost, bool showMaximizeBox, bool showInTaskbar)
    {
        TopMost = topMost;
        MaximizeBox = showMaximizeBox;
        ShowInTaskbar = showInTaskbar;
        StartPosition = FormStartPosition.CenterScreen;
    }

    public void ShowDialog(string prompt, string[] values, bool showCheckBox, string selectText, string checkBoxText, string title, string defaultSelectedValue, int formHeight, int labelHeight, int formWidth)
    {
        Text = title;
        Width = formWidth;
        Height = formHeight;

        var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, Padding = new Padding(8) };
        // Controls are 40 pixels narrower than the form, which leaves room for the panel padding
        // and the window border.
        var label = new Label { Text = prompt, Height = labelHeight, Width = formWidth - 40 };
        var comboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = formWidth - 40 };
        // values must not be null, because Cast over a null array throws before the form is shown.
        comboBox.Items.AddRange(values.Cast<object>().ToArray());
        // The match ignores case but selects the entry as it is spelled in values. If no entry
        // matches, FirstOrDefault gives null and nothing is selected.
        comboBox.SelectedItem = values.FirstOrDefault(x => string.Equals(x, defaultSelectedValue, StringComparison.OrdinalIgnoreCase));
        var checkBox = new CheckBox { Text = checkBoxText, Visible = showCheckBox, AutoSize = true };
        var selectButton = new Button { Text = selectText, DialogResult = DialogResult.OK };

        panel.Controls.AddRange(new Control[] { label, comboBox, checkBox, selectButton });
        Controls.Add(panel);
        AcceptButton = selectButton;

        // The pattern also fails when nothing is selected, so pressing the button with an empty
        // list leaves ReturnValue unchanged.
        if (ShowDialog() == DialogResult.OK && comboBox.SelectedItem is string selected)
        {
            ReturnValue = selected;
        }
    }
}
