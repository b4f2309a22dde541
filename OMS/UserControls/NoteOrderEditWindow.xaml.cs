/*
 * Edits order notes by forwarding note creation to an OrderNotesEditViewModel found in the
 * DataContext. Ctrl+Enter in the note text box or the add button adds a note, and the button also
 * returns focus to the new-note box. ChangeColor retints a shared brush resource.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Notes;

namespace OMS.UserControls
{
    /// <summary>
    /// Interaction logic for NoteOrderEditWindow.xaml
    /// </summary>
    public partial class NoteOrderEditWindow : BaseChildControl
    {
        const string ControlBrushName = "ControlBrush";

        public NoteOrderEditWindow()
        {
            InitializeComponent();
        }
        
        public void ChangeColor(SolidColorBrush solidColorBrush)
        {
            // Setting Color on the brush object in place recolours every element that uses
            // ControlBrush. The cast throws if the resource is missing or is not a
            // SolidColorBrush.
            SolidColorBrush colBck = (SolidColorBrush)Resources[ControlBrushName];
            colBck.Color = solidColorBrush.Color;
        }

        private void NetNoteTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            // The equality test requires Ctrl alone, so Ctrl+Shift+Enter adds nothing.
            if (e.Key == Key.Enter && Keyboard.Modifiers == ModifierKeys.Control)
            {
                if (sender is not TextBox box) return;
                if (DataContext is not OrderNotesEditViewModel viewModel) return;
                viewModel.AddNote();
            }
        }

        private void ButtonAddNote_OnClick(object sender, RoutedEventArgs e)
        {
            (DataContext as OrderNotesEditViewModel)?.AddNoteCommand.Execute(null);
            // Focus goes back to the new-note box after each add, so the next note can be typed
            // straight away.
            NewNoteTextBox.Focus();
            if (DataContext is OrderNotesEditViewModel viewModel)
            {
                viewModel.IsNewNoteFocused = true;
            }
        }
    }
}
