using DevExpress.Xpf.Core.Native;
using OMS.Client.Data;
using OMS.Managers.Core;
using OMS.View.Core.Controls.Dialog;
using System;
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.DocumentTags.Dialogs
{
    /// <summary>
    ///     Interaction logic for AssignDocumentTagDialog
    /// </summary>
    public partial class AssignDocumentTagDialog : BaseDialogContent<object>
    {
        public AssignDocumentTagDialog() {
            // Loads the dialog layout, including TaskDescription and the tags list this
            // code-behind refers to; both are null until this call has run.
            InitializeComponent();
        }

        /// <summary>
        /// Moves focus to the task note whenever the tag selection changes. The handler does
        /// nothing when the note box is missing or hidden, so a collapsed note never takes focus.
        /// </summary>
        private void TagsListBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
            if (this.TaskDescription != null && this.TaskDescription.IsVisible) {
                // Focusing here directly could be undone as the list box finishes handling the
                // click, so the focus is queued on the dispatcher instead.
                FocusTaskDescription();
            }
        }

        // Helper method to set focus
        private void FocusTaskDescription() {
            // This ensures the focus happens after the UI has been updated
            this.Dispatcher.BeginInvoke(new Action(() => {
                // TaskDescription is checked again here because the queued action runs later, not
                // within the selection handler.
                this.TaskDescription?.Focus();
                // Position cursor at the end of text
                if (this.TaskDescription != null) {
                    // Puts the caret after the last character so typing appends to the note.
                    // Example: for the text "abc" the caret goes to index 3. A null Text gives
                    // index 0.
                    this.TaskDescription.CaretIndex = this.TaskDescription.Text?.Length ?? 0;
                }
            }), System.Windows.Threading.DispatcherPriority.Input);
        }
    }
}
