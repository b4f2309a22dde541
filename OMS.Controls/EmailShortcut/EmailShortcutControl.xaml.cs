/*
 * Buttons whose content is a string insert that string as a token into a text box in the same
 * window. The box is found by TextBoxFocusControlName after the template is applied. Clicking a
 * button takes the focus away from the box, so the caret position is saved when the box loses
 * focus. That saved position is where the token goes. TokenSelected is raised for each string
 * button click, whether or not a box was found.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using OMS.Shared.Common.Models.Emails;
using OMS.View.Core.Extensions;

namespace OMS.Controls.EmailShortcut
{
    public partial class EmailShortcutControl
    {
        /// <summary>
        /// Raised after any insertion, and also when there is no visible target box.
        /// </summary>
        public event EventHandler<string> TokenSelected;

        /// <summary>
        /// Brush and IsPos are only stored here, for the markup to bind to.
        /// </summary>
        public static readonly DependencyProperty BrushProperty = DependencyProperty.Register(nameof(Brush), typeof(Brush), typeof(EmailShortcutControl), new PropertyMetadata(null));

        public static readonly DependencyProperty EmailShortcutsProperty = DependencyProperty.Register(nameof(EmailShortcuts), typeof(ObservableCollection<EmailShortcutDto>), typeof(EmailShortcutControl), new PropertyMetadata(null));

        public static readonly DependencyProperty IsPosProperty = DependencyProperty.Register(nameof(IsPos), typeof(bool), typeof(EmailShortcutControl), new PropertyMetadata(false));

        public EmailShortcutControl()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// Updated each time the target box loses focus. It starts at 0, so a token inserted before
        /// that goes at the start of the text.
        /// </summary>
        private int _lastCaretIndex;
        private TextBox _elementForFocus;
        

        public Brush Brush
        {
            get => (Brush)GetValue(BrushProperty);

            set => SetValue(BrushProperty, value);
        }

        public ObservableCollection<EmailShortcutDto> EmailShortcuts
        {
            get => (ObservableCollection<EmailShortcutDto>)GetValue(EmailShortcutsProperty);

            set => SetValue(EmailShortcutsProperty, value);
        }

        public bool IsPos
        {
            get => (bool)GetValue(IsPosProperty);

            set => SetValue(IsPosProperty, value);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            
            Initialize();
        }

        protected void Initialize()
        {
            FindElementForFocus();
        }
        
        /// <summary>
        /// Has to be set before the template is applied; when it is empty no target box is looked
        /// up.
        /// </summary>
        public string TextBoxFocusControlName { get; set; }
        
        protected virtual void FindElementForFocus()
        {
            if (string.IsNullOrEmpty(TextBoxFocusControlName))
            {
                return;
            }

            // Waits 50 ms and then continues on the UI synchronization context, so the window's
            // tree can be searched and the box used from the UI thread.
            System.Threading.Tasks.Task.Delay(50).ContinueWith(x =>
            {
                var parentWindow = this.FindParent<Window>();
                
                _elementForFocus = parentWindow?.FindChild(TextBoxFocusControlName) as TextBox;

                if (_elementForFocus != null)
                {
                    _elementForFocus.LostFocus += _elementForFocus_LostFocus;
                }
            }, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void _elementForFocus_LostFocus(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox textBox)
            {
                // This captures the caret at the moment a token button takes the focus.
                _lastCaretIndex = textBox.CaretIndex;
            }
        }



        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            var content = (sender as Button)?.Content;
            
            // Buttons with non-string content do nothing and raise no event.
            if (content is not string)
            {
                return;
            }

            var token = content.ToString();

            // When the box is missing or hidden, only the event is raised.
            if (_elementForFocus != null && _elementForFocus.IsVisible)
            {
                Keyboard.Focus(_elementForFocus);

                // Insert uses the caret index saved earlier. If the text was shortened afterwards
                // by other code, the index is limited to the end of the text. Example: text
                // "Hi ", caret 3, token "{Name}" gives "Hi {Name}" with the caret at 9.
                _lastCaretIndex = Math.Min(_lastCaretIndex, _elementForFocus.Text.Length);
                _elementForFocus.CaretIndex = _lastCaretIndex;

                var text = _elementForFocus.Text;
                // Setting Text resets the caret, so the caret is placed after the token on the
                // next line.
                _elementForFocus.Text = text.Insert(_lastCaretIndex, token);
                _elementForFocus.CaretIndex = _lastCaretIndex + token.Length;
            }
            
            TokenSelected?.Invoke(this, token);
        }
    }
}
