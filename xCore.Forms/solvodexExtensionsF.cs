using System.Collections.Generic;
using System;
using Microsoft.VisualBasic;
using System.Linq;
using Microsoft.VisualBasic.CompilerServices;
using System.Drawing;
using System.Windows.Forms;

namespace xCore.Forms
{
    /// <summary> Helper methods for Windows Forms controls. </summary>
    [StandardModule()]
    public sealed class solvodexExtensionsF
    {

        /// <summary> Removes the text qualifiers. </summary>
        /// <param name="source">        Source for the.</param>
        /// <param name="TextQualifier"> TextQualifier for the extension method.</param>
        /// <returns> The new text qualifiers.</returns>
        public static string RemoveTextQualifiers(string source, string TextQualifier = "\"")
        {
            // Strip only when the qualifier is at both ends; a value quoted on one side is
            // returned unchanged. A single qualifier character such as "\"" passes both tests, so
            // it is removed and an empty string results.
            if (source.StartsWith(TextQualifier) && source.EndsWith(TextQualifier))
            {
                // Start 1 and count 1 remove only the leading qualifier; Strings.Replace returns
                // the text from the start position onward, so nothing before it is lost.
                source = Strings.Replace(source, TextQualifier, "", 1, 1, CompareMethod.Text);
                // Reverse, drop the first match, reverse back: this removes only the last
                // qualifier, so inner qualifiers stay. Example: "\"a\"b\"" becomes "a\"b".
                source = new string((Strings.Replace(new string(source.Reverse().ToArray()), TextQualifier, "", 1, 1, CompareMethod.Text) ?? "").Reverse().ToArray());
            }

            return source;
        }

        /// <summary> Shows the given value. </summary>
        /// <param name="value">                 The value.</param>
        /// <param name="FormBorderStyle">       The form border style.</param>
        /// <param name="StartPosition">         The start position.</param>
        /// <param name="ShowIcon">              (Optional) True to show, false to hide the icon.</param>
        /// <param name="RightToLeftLayout">     (Optional) True to right to left layout.</param>
        /// <param name="CancelButton">          (Optional) The cancel button.</param>
        /// <param name="FormClosingEventHandler">(Optional) Event handler for form closing events.</param>
        public static void Show(UserControl value, FormBorderStyle FormBorderStyle = FormBorderStyle.FixedDialog, FormStartPosition StartPosition = FormStartPosition.CenterParent, bool ShowIcon = true, bool RightToLeftLayout = default, IButtonControl CancelButton = null, FormClosingEventHandler FormClosingEventHandler = null)
        {
            // The window takes the panel's current size before docking, so the panel's design size
            // sets the window's outer size.
            var frm = CreateForm(value.Size, FormBorderStyle, StartPosition, ShowIcon, RightToLeftLayout, CancelButton, FormClosingEventHandler);
            value.Dock = DockStyle.Fill;
            frm.Controls.Add(value);
            frm.Show();
            frm.BringToFront();
        }

        /// <summary> Shows the given value. </summary>
        /// <param name="value">         The value.</param>
        /// <param name="ParentControl"> The parent control.</param>
        public static void Show(UserControl value, Control ParentControl)
        {
            if (ParentControl is null)
            {
                // With no container the panel is only made visible; it is not placed in any
                // window.
                value.Show();
                return;
            }

            value.Dock = DockStyle.Fill;
            ParentControl.Controls.Add(value);
            // The control just added is last in the collection, so this raises the new panel above
            // earlier siblings that fill the same container.
            ParentControl.Controls[ParentControl.Controls.Count - 1].BringToFront();
        }

        /// <summary> Shows a dialog. </summary>
        /// <param name="value">                 The value.</param>
        /// <param name="FormBorderStyle">       The form border style.</param>
        /// <param name="StartPosition">         The start position.</param>
        /// <param name="ShowIcon">              (Optional) True to show, false to hide the icon.</param>
        /// <param name="RightToLeftLayout">     (Optional) True to right to left layout.</param>
        /// <param name="CancelButton">          (Optional) The cancel button.</param>
        /// <param name="FormClosingEventHandler">(Optional) Event handler for form closing events.</param>
        /// <param name="TopMost">               (Optional) True if the form should be displayed as the topmost.</param>
        /// <returns> A DialogResult.</returns>
        public static DialogResult ShowDialog(UserControl value, FormBorderStyle FormBorderStyle = FormBorderStyle.FixedDialog, FormStartPosition StartPosition = FormStartPosition.CenterParent, bool ShowIcon = true, bool RightToLeftLayout = default, IButtonControl CancelButton = null, FormClosingEventHandler FormClosingEventHandler = null, bool TopMost = false)
        {
            var frm = CreateForm(value.Size, FormBorderStyle, StartPosition, ShowIcon, RightToLeftLayout, CancelButton, FormClosingEventHandler);
            value.Dock = DockStyle.Fill;
            frm.Controls.Add(value);
            frm.TopMost = TopMost;
            // Blocks until the window closes; Close sets DialogResult before closing, which
            // becomes this return value.
            var result = frm.ShowDialog();
            frm.Controls.Remove(value);
            frm.Dispose();
            return result;
        }

        /// <summary>
        /// Creates a form with the specified size, borders, positions, and the
        /// optional event handlers.
        /// </summary>
        /// <param name="Size">                  The size.</param>
        /// <param name="FormBorderStyle">       The form border style.</param>
        /// <param name="StartPosition">         The start position.</param>
        /// <param name="ShowIcon">              True to show, false to hide the icon.</param>
        /// <param name="RightToLeftLayout">     True to right to left layout.</param>
        /// <param name="CancelButton">          The cancel button.</param>
        /// <param name="FormClosingEventHandler">Event handler for form closing events.</param>
        /// <returns> The new form.</returns>
        private static Form CreateForm(Size Size, FormBorderStyle FormBorderStyle, FormStartPosition StartPosition, bool ShowIcon, bool RightToLeftLayout, IButtonControl CancelButton, FormClosingEventHandler FormClosingEventHandler)
        {
            var frm = new Form();
            frm.Size = Size;
            frm.FormBorderStyle = FormBorderStyle;
            frm.StartPosition = StartPosition;
            frm.ShowIcon = ShowIcon;
            frm.RightToLeftLayout = RightToLeftLayout;
            frm.CancelButton = CancelButton;
            // The handler is attached only when given; the caller keeps no reference to the form
            // to detach it later.
            if (FormClosingEventHandler is not null) frm.FormClosing += FormClosingEventHandler;
            return frm;
        }

        /// <summary> Exit form. </summary>
        /// <param name="value">        The value.</param>
        /// <param name="DialogResult"> (Optional) The dialog result.</param>
        public static void Close(UserControl value, DialogResult DialogResult = DialogResult.Cancel)
        {
            if (value.Parent is not null)
            {
                // Matches a plain Form or any subclass of it, so the hosting window closes with a
                // result.
                if (value.Parent is Form)
                {
                    ((Form)value.Parent).DialogResult = DialogResult;
                    ((Form)value.Parent).Close();
                    return;
                }
            }

            // Without a hosting form there is no result to report, so the panel is disposed, which
            // also removes it from any container it sits in.
            value.Dispose();
        }

        /// <summary> Controls all. </summary>
        /// <param name="value"> The value.</param>
        /// <returns> A list of.</returns>
        public static List<Control> Controls_All(Control value)
        {
            var arrChildControls = new List<Control>();
            // false leaves the starting control out, so the list holds only its descendants,
            // parents before their children in depth-first order; an empty container yields an
            // empty list.
            AddChildControls(value, arrChildControls, false);
            return arrChildControls;
        }

        /// <summary> Adds a child controls. </summary>
        /// <param name="ParentControl">   The parent control.</param>
        /// <param name="Controls">        The controls.</param>
        /// <param name="AddParentControl">True to add parent control.</param>
        private static void AddChildControls(Control ParentControl, List<Control> Controls, bool AddParentControl = true)
        {
            if (AddParentControl) Controls.Add(ParentControl);
            foreach (Control ChildControl in ParentControl.Controls)
            {
                // The default true adds every descendant itself before its own children are
                // visited.
                AddChildControls(ChildControl, Controls);
            }
        }
    }
}
