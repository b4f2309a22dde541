/*
 * Code-behind for a note list with an entry box. Pressing Enter in the box or clicking the add
 * button sends non-empty text to AddNewCommand, clears the box, and then runs
 * PostMessageAddingCommand with the hosting window. Pressing Delete with a list item selected
 * sends that note to DeleteCommand. ItemsSource reuses the ItemsControl property through AddOwner
 * and forwards each new value to OnItemsSourceChanged.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using OMS.Domain.Models.Note;

namespace OMS.Controls
{
	/// <summary>
	/// Логика взаимодействия для NoteUserControl.xaml
    /// </summary>
    public partial class NoteUserControl
    {
        #region Dependency property

        public static readonly DependencyProperty AddNewCommandProperty =
            DependencyProperty.Register("AddNewCommand",
                typeof(ICommand),
                typeof(NoteUserControl),
                new UIPropertyMetadata((PropertyChangedCallback)null));

        public ICommand AddNewCommand
        {
            get => (ICommand)GetValue(AddNewCommandProperty);
            set => SetValue(AddNewCommandProperty, value);
        }

        public static readonly DependencyProperty DeleteCommandProperty =
            DependencyProperty.Register("DeleteCommand",
                typeof(ICommand),
                typeof(NoteUserControl),
                new UIPropertyMetadata((PropertyChangedCallback)null));

        public ICommand DeleteCommand
        {
            get => (ICommand)GetValue(DeleteCommandProperty);
            set => SetValue(DeleteCommandProperty, value);
        }

        public static readonly DependencyProperty PostMessageAddingCommandProperty =
            DependencyProperty.Register("PostMessageAddingCommand",
                typeof(ICommand),
                typeof(NoteUserControl),
                new UIPropertyMetadata((PropertyChangedCallback)null));

        public ICommand PostMessageAddingCommand
        {
            get => (ICommand)GetValue(PostMessageAddingCommandProperty);
            set => SetValue(PostMessageAddingCommandProperty, value);
        }

        /// <summary>
        /// AddOwner shares the ItemsControl.ItemsSource property identity and gives this control
        /// its own metadata with a change callback.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
            ItemsControl.ItemsSourceProperty.AddOwner(typeof(NoteUserControl),
                new UIPropertyMetadata(null, UpdateCollectionsPropertyChanged));
        public IList ItemsSource
        {
            get => (IList)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }
        #endregion Dependency property

        #region Event implementation

        private static void UpdateCollectionsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is NoteUserControl uc)
            {
                // A new value that is null or is not an IList arrives here as null.
                uc.OnItemsSourceChanged(e.NewValue as IList);
            }
        }

        protected void OnItemsSourceChanged(IList list)
        {
            
        }

        #endregion Event implementation

        public NoteUserControl()
        {
            InitializeComponent();
        }

        private void EditBox_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // PreviewKeyDown is used and Handled is not set, so the Enter key still reaches the
            // box after the note is sent.
            if (e.Key == Key.Enter)
                AddNewMessage();
        }

        private void NoteList_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Delete) return;

            if (NoteList.SelectedItem != null)
            {
                // The direct cast expects NoteShortModel items in the list; any other type of
                // selected item throws InvalidCastException.
                var note = (NoteShortModel)NoteList.SelectedItem;
                DeleteCommand?.Execute(note);
            }
        }
        private void BtnAdd_OnClick(object sender, RoutedEventArgs e)
        {
            AddNewMessage();
        }

        private void AddNewMessage()
        {
            var text = EditBox.Text;
            // Only null or empty text is skipped; text made only of whitespace is still sent.
            if (!string.IsNullOrEmpty(text))
            {
                AddNewCommand?.Execute(text);
                // The box is cleared after AddNewCommand runs and before PostMessageAddingCommand,
                // which receives the window holding the control, or null when there is none.
                EditBox.Text = string.Empty;
                PostMessageAddingCommand?.Execute(Window.GetWindow(this));
            }
        }
	}
}
