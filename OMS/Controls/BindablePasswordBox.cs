using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace OMS.Controls
{
    /// <summary>
    /// An WPF PasswordBox control with MVVM data bindable Password property.
    /// </summary>
    public sealed partial class BindablePasswordBox : Control
    {
        #region Constants

        /// <summary>
        /// The control template must contain a PasswordBox with this name. OnApplyTemplate
        /// dereferences it without a null check.
        /// </summary>
        private const string PasswordBoxName = "PasswordBox";

        #endregion

        #region Attributes

        /// <summary>
        /// Internal reference to the WPF PasswordBox control.
        /// </summary>
        private PasswordBox _passwordBox;

        /// <summary>
        /// Flag to indicate if changes to the Password property are from external or internal sources.
        /// Password changes internally via the PasswordBox.PasswordChanged event do not go back to the PasswordBox to prevent cyclic update issues.
        /// </summary>
        private bool _assigningPassword;

        /// <summary>
        /// DependencyProperty for the PasswordBoxStyle property, allows setting PasswordBox style as well as this wrapper control's.
        /// </summary>
        public static readonly DependencyProperty PasswordBoxStyleProperty =
            DependencyProperty.Register(
                "PasswordBoxStyle",
                typeof(Style),
                typeof(BindablePasswordBox),
                new PropertyMetadata(null));

        /// <summary>
        /// DependencyProperty for the Password property, the password string contents.
        /// </summary>
        public static readonly DependencyProperty PasswordProperty =
            DependencyProperty.Register(
                nameof(Password),
                typeof(string),
                typeof(BindablePasswordBox),
                new PropertyMetadata(PasswordChanged));

        /// <summary>
        /// DependencyProperty for the IsNumbersOnly property, whether the text boxes should only accepts numbers.
        /// </summary>
        public static readonly DependencyProperty IsNumbersOnlyProperty =
            DependencyProperty.Register(
                nameof(IsNumbersOnly),
                typeof(bool),
                typeof(BindablePasswordBox),
                new PropertyMetadata(false));

        /// <summary>
        /// DependencyProperty for the MaxLength property, the amount of characters allowed in the passowrd box.
        /// </summary>
        public static readonly DependencyProperty MaxLenghtProperty =
            DependencyProperty.Register(
                nameof(MaxLenght),
                typeof(int),
                typeof(BindablePasswordBox),
                new PropertyMetadata(255));

        #endregion

        static BindablePasswordBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(BindablePasswordBox), new FrameworkPropertyMetadata(typeof(BindablePasswordBox)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The cast throws if the named part is not a PasswordBox.
            _passwordBox = (PasswordBox)GetTemplateChild(PasswordBoxName);

            // Handlers are added on every template application. If the template is applied again,
            // the new PasswordBox also gets its own handlers.
            WeakEventManager<BindablePasswordBox, RoutedEventArgs>.AddHandler(this, "GotFocus", OnGotFocus);
            WeakEventManager<BindablePasswordBox, SizeChangedEventArgs>.AddHandler(this, "SizeChanged", BindablePasswordBox_SizeChanged);
            WeakEventManager<PasswordBox, TextCompositionEventArgs>.AddHandler(_passwordBox, "PreviewTextInput", PasswordBoxOnPreviewTextInput);
            WeakEventManager<PasswordBox, RoutedEventArgs>.AddHandler(_passwordBox, "PasswordChanged", BindablePasswordBox_PasswordChanged);
            // MaxLenght is copied only here, so changing it after the template is applied does not
            // reach the inner box.
            _passwordBox.MaxLength = MaxLenght;
        }

        #region Properties

        /// <summary>
        /// Gets or sets the Password string inside the associated password box.
        /// </summary>
        public string Password
        {
            get => (string)GetValue(PasswordProperty);
            set => SetValue(PasswordProperty, value);
        }

        /// <summary>
        /// Gets or sets the style for the password box itself so it does not conflict with the style of this control.
        /// </summary>
        public Style PasswordBoxStyle
        {
            get => (Style)GetValue(PasswordBoxStyleProperty);
            set => SetValue(PasswordBoxStyleProperty, value);
        }

        /// <summary>
        /// Gets or sets the flag, should the text box only accept numbers.
        /// </summary>
        public bool IsNumbersOnly
        {
            get => (bool)GetValue(IsNumbersOnlyProperty);
            set => SetValue(IsNumbersOnlyProperty, value);
        }

        public int MaxLenght
        {
            get => (int)GetValue(MaxLenghtProperty);
            set => SetValue(MaxLenghtProperty, value);
        }

        /// <summary>
        /// This hides the base TabIndex. Before the template is applied, reads give 0 and writes
        /// are dropped.
        /// </summary>
        public new int TabIndex
        {
            get => _passwordBox?.TabIndex ?? 0;
            set
            {
                if (_passwordBox is not null)
                {
                    _passwordBox.TabIndex = value;
                }
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// On gets focus, bubbles correct focus to password box.
        /// </summary>
        /// <param name="o">Sender</param>
        /// <param name="routedEventArgs">Event arguments</param>
        private void OnGotFocus(object o, RoutedEventArgs routedEventArgs)
        {
            // Forwards focus so that tabbing to or clicking the wrapper puts the caret in the
            // inner box.
            _passwordBox.Focus();
        }

        /// <summary>
        /// Pass through value for password box size changes.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">Event arguments</param>
        private void BindablePasswordBox_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Mirrors the wrapper size onto the inner box so it fills the control.
            if (!double.IsNaN(e.NewSize.Width) && _passwordBox is not null)
            {
                _passwordBox.Width = e.NewSize.Width;
            }

            if (!double.IsNaN(e.NewSize.Height) && _passwordBox is not null)
            {
                _passwordBox.Height = e.NewSize.Height;
            }
        }

        /// <summary>
        /// Pass through event args for <see cref="PasswordBox.PasswordChanged"/> event.
        /// </summary>
        /// <param name="sender">Password box</param>
        /// <param name="e">Event arguments</param>
        private void BindablePasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                // The flag must be set before assigning. Otherwise PasswordChanged would write the
                // same value back into the box, which resets the caret and fires the event again.
                // The finally block clears it even if a binding throws.
                _assigningPassword = true;
                Password = _passwordBox.Password;
            }
            finally
            {
                _assigningPassword = false;
            }
        }

        /// <summary>
        /// The value of the template binding in the style the defines the contents of this password box
        /// has changed, re-set the password box contents with the new data.
        /// </summary>
        /// <param name="source">Password box control</param>
        /// <param name="e">Event arguments</param>
        private static void PasswordChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            // Guards the static callback, which could be raised for any DependencyObject.
            if (source is not BindablePasswordBox passBox)
            {
                return;
            }

            if (passBox._assigningPassword)
            {
                return;
            }

            // Prevent cyclic update, this is from the password box being updated outside the control.
            passBox.SetPassword();
        }

        /// <summary>
        /// Sends text to input through number validation.
        /// </summary>
        /// <param name="o">Password box</param>
        /// <param name="e">Event arguments</param>
        private void PasswordBoxOnPreviewTextInput(object o, TextCompositionEventArgs e)
        {
            if (!IsNumbersOnly)
            {
                return;
            }

            // The whole composition must be digits. Any other character rejects it, including
            // non-ASCII Unicode digits that char.IsDigit accepts. Pasted text does not pass
            // through PreviewTextInput, so this check does not filter it.
            if (!e.Text.All(char.IsDigit))
            {
                e.Handled = true;
            }
        }
        #endregion

        /// <summary>
        /// Copies the Password property into the inner box; does nothing before the template is applied.
        /// </summary>
        private void SetPassword()
        {
            if (_passwordBox is not null)
            {
                _passwordBox.Password = Password ?? string.Empty;
            }
        }

        /// <summary>
        /// Sets keyboard focus on the underlying <see cref="PasswordBox"/> control.
        /// </summary>
        public void SetFocus()
        {
            // Does nothing if the template has not been applied yet.
            _passwordBox?.Focus();
        }
    }
}
