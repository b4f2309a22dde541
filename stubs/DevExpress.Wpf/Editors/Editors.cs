// Stand-in for DevExpress WPF editors (DevExpress.Xpf.Editors), written from the callers in this repository.
// An editor is a Control holding an EditValue; EditValueChanging can cancel a change, EditValueChanged reports it.
// Every editor here (text, spin, button, popup, look-up and combo box editors) draws a text box, its PART_Editor
// (Themes/Generic.xaml), that shows and takes its Text as the user types; Text and EditValue follow each other
// (an empty text is a null value). Focus given to the editor goes to its text box.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace DevExpress.Xpf.Editors
{
    public class EditValueChangedEventArgs : RoutedEventArgs
    {
        public EditValueChangedEventArgs(object oldValue, object newValue) : base(BaseEdit.EditValueChangedEvent)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public object OldValue { get; }
        public object NewValue { get; }
    }

    public class EditValueChangingEventArgs : RoutedEventArgs
    {
        public EditValueChangingEventArgs(object oldValue, object newValue) : base(BaseEdit.EditValueChangingEvent)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public object OldValue { get; }
        public object NewValue { get; }
        public bool IsCancel { get; set; }
    }

    public delegate void EditValueChangedEventHandler(object sender, EditValueChangedEventArgs e);
    public delegate void EditValueChangingEventHandler(object sender, EditValueChangingEventArgs e);

    /// <summary>An editor of one value.</summary>
    public abstract class BaseEdit : Control
    {
        /// <summary>Selects the editor's whole text; editors without text have nothing to select.</summary>
        public virtual void SelectAll()
        {
        }

        public static readonly DependencyProperty EditValueProperty = DependencyProperty.Register(
            nameof(EditValue), typeof(object), typeof(BaseEdit),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnEditValueChanged, CoerceEditValue));

        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register(
            nameof(IsReadOnly), typeof(bool), typeof(BaseEdit), new PropertyMetadata(false));

        public static readonly DependencyProperty ShowBorderProperty = DependencyProperty.Register(
            nameof(ShowBorder), typeof(bool), typeof(BaseEdit), new PropertyMetadata(true));

        public static readonly DependencyProperty NullTextProperty = DependencyProperty.Register(
            nameof(NullText), typeof(string), typeof(BaseEdit), new PropertyMetadata(null));

        public static readonly DependencyProperty DisplayFormatStringProperty = DependencyProperty.Register(
            nameof(DisplayFormatString), typeof(string), typeof(BaseEdit), new PropertyMetadata(null));

        public static readonly RoutedEvent EditValueChangedEvent = EventManager.RegisterRoutedEvent(
            nameof(EditValueChanged), RoutingStrategy.Direct, typeof(EditValueChangedEventHandler), typeof(BaseEdit));

        public static readonly RoutedEvent EditValueChangingEvent = EventManager.RegisterRoutedEvent(
            nameof(EditValueChanging), RoutingStrategy.Direct, typeof(EditValueChangingEventHandler), typeof(BaseEdit));

        public object EditValue
        {
            get => GetValue(EditValueProperty);
            set => SetValue(EditValueProperty, value);
        }

        public bool IsReadOnly
        {
            get => (bool)GetValue(IsReadOnlyProperty);
            set => SetValue(IsReadOnlyProperty, value);
        }

        public bool ShowBorder
        {
            get => (bool)GetValue(ShowBorderProperty);
            set => SetValue(ShowBorderProperty, value);
        }

        public string NullText
        {
            get => (string)GetValue(NullTextProperty);
            set => SetValue(NullTextProperty, value);
        }

        public string DisplayFormatString
        {
            get => (string)GetValue(DisplayFormatStringProperty);
            set => SetValue(DisplayFormatStringProperty, value);
        }

        /// <summary>The inner WPF control that does the editing (a TextBox for text editors), from the template.</summary>
        public FrameworkElement EditCore { get; protected set; }

        public event EditValueChangedEventHandler EditValueChanged
        {
            add => AddHandler(EditValueChangedEvent, value);
            remove => RemoveHandler(EditValueChangedEvent, value);
        }

        public event EditValueChangingEventHandler EditValueChanging
        {
            add => AddHandler(EditValueChangingEvent, value);
            remove => RemoveHandler(EditValueChangingEvent, value);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            EditCore = GetTemplateChild("PART_Editor") as FrameworkElement;
        }

        protected virtual void OnEditValueChanged(object oldValue, object newValue)
        {
        }

        private static object CoerceEditValue(DependencyObject d, object baseValue)
        {
            var edit = (BaseEdit)d;
            var current = edit.EditValue;
            if (Equals(current, baseValue))
                return baseValue;
            var args = new EditValueChangingEventArgs(current, baseValue) { Source = edit };
            edit.RaiseEvent(args);
            return args.IsCancel ? current : baseValue;
        }

        private static void OnEditValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var edit = (BaseEdit)d;
            edit.OnEditValueChanged(e.OldValue, e.NewValue);
            edit.RaiseEvent(new EditValueChangedEventArgs(e.OldValue, e.NewValue) { Source = edit });
        }
    }

    /// <summary>An editor whose value is typed as text, in a text box.</summary>
    public abstract class TextEditBase : BaseEdit
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            nameof(Text), typeof(string), typeof(TextEditBase),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnTextChanged));

        private bool _showingValue;
        private bool _takingText;

        static TextEditBase()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TextEditBase), new FrameworkPropertyMetadata(typeof(TextEditBase)));
        }

        public static readonly DependencyProperty SelectAllOnMouseUpProperty = DependencyProperty.Register(
            nameof(SelectAllOnMouseUp), typeof(bool), typeof(TextEditBase), new PropertyMetadata(false));

        public static readonly DependencyProperty MaxLengthProperty = DependencyProperty.Register(
            nameof(MaxLength), typeof(int), typeof(TextEditBase), new PropertyMetadata(0));

        public static readonly DependencyProperty MaskProperty = DependencyProperty.Register(
            nameof(Mask), typeof(string), typeof(TextEditBase), new PropertyMetadata(null));

        public static readonly DependencyProperty MaskTypeProperty = DependencyProperty.Register(
            nameof(MaskType), typeof(MaskType), typeof(TextEditBase), new PropertyMetadata(MaskType.None));

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public bool SelectAllOnMouseUp
        {
            get => (bool)GetValue(SelectAllOnMouseUpProperty);
            set => SetValue(SelectAllOnMouseUpProperty, value);
        }

        public int MaxLength
        {
            get => (int)GetValue(MaxLengthProperty);
            set => SetValue(MaxLengthProperty, value);
        }

        public string Mask
        {
            get => (string)GetValue(MaskProperty);
            set => SetValue(MaskProperty, value);
        }

        public MaskType MaskType
        {
            get => (MaskType)GetValue(MaskTypeProperty);
            set => SetValue(MaskTypeProperty, value);
        }

        public int SelectionStart
        {
            get => (EditCore as TextBox)?.SelectionStart ?? 0;
            set { if (EditCore is TextBox box) box.SelectionStart = value; }
        }

        public int SelectionLength
        {
            get => (EditCore as TextBox)?.SelectionLength ?? 0;
            set { if (EditCore is TextBox box) box.SelectionLength = value; }
        }

        public override void SelectAll()
        {
            (EditCore as TextBox)?.SelectAll();
        }

        public void Select(int start, int length)
        {
            (EditCore as TextBox)?.Select(start, length);
        }

        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            if (ReferenceEquals(e.OriginalSource, this))
                EditCore?.Focus();
        }

        /// <summary>The value shows as its text, in the culture the editor's bindings convert with.</summary>
        protected override void OnEditValueChanged(object oldValue, object newValue)
        {
            base.OnEditValueChanged(oldValue, newValue);
            if (_takingText) return;
            _showingValue = true;
            // The shown text is the value converted with the editor's culture alone, so
            // DisplayFormatString does not change it; DevExpress editors format the displayed
            // value with DisplayFormatString.
            SetCurrentValue(TextProperty, Convert.ToString(newValue, Language.GetSpecificCulture()));
            _showingValue = false;
        }

        /// <summary>The typed text becomes the value (null when empty) unless it already shows the value.</summary>
        private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var edit = (TextEditBase)d;
            var text = (string)e.NewValue;
            if (edit._showingValue || Convert.ToString(edit.EditValue, edit.Language.GetSpecificCulture()) == (text ?? "")) return;
            edit._takingText = true;
            edit.SetCurrentValue(EditValueProperty, string.IsNullOrEmpty(text) ? null : text);
            edit._takingText = false;
        }
    }

    public enum MaskType
    {
        None,
        Simple,
        Regular,
        RegEx,
        Numeric,
        DateTime,
        DateTimeAdvancingCaret,
        TimeSpan
    }

    public class TextEdit : TextEditBase
    {
    }

    /// <summary>A numeric editor; the value is kept between MinValue and MaxValue when they are set.</summary>
    public class SpinEdit : TextEdit
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            nameof(Value), typeof(decimal), typeof(SpinEdit),
            new FrameworkPropertyMetadata(0m, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

        public static readonly DependencyProperty MinValueProperty = DependencyProperty.Register(
            nameof(MinValue), typeof(decimal?), typeof(SpinEdit), new PropertyMetadata(null));

        public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register(
            nameof(MaxValue), typeof(decimal?), typeof(SpinEdit), new PropertyMetadata(null));

        public static readonly DependencyProperty IncrementProperty = DependencyProperty.Register(
            nameof(Increment), typeof(decimal), typeof(SpinEdit), new PropertyMetadata(1m));

        public static readonly DependencyProperty IsFloatValueProperty = DependencyProperty.Register(
            nameof(IsFloatValue), typeof(bool), typeof(SpinEdit), new PropertyMetadata(true));

        public decimal Value
        {
            get => (decimal)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public decimal? MinValue
        {
            get => (decimal?)GetValue(MinValueProperty);
            set => SetValue(MinValueProperty, value);
        }

        public decimal? MaxValue
        {
            get => (decimal?)GetValue(MaxValueProperty);
            set => SetValue(MaxValueProperty, value);
        }

        public decimal Increment
        {
            get => (decimal)GetValue(IncrementProperty);
            set => SetValue(IncrementProperty, value);
        }

        public bool IsFloatValue
        {
            get => (bool)GetValue(IsFloatValueProperty);
            set => SetValue(IsFloatValueProperty, value);
        }

        public void SpinUp() => Value = Clamp(Value + Increment);

        public void SpinDown() => Value = Clamp(Value - Increment);

        private decimal Clamp(decimal value)
        {
            if (MinValue is { } min && value < min) return min;
            if (MaxValue is { } max && value > max) return max;
            return value;
        }

        protected override void OnEditValueChanged(object oldValue, object newValue)
        {
            base.OnEditValueChanged(oldValue, newValue);
            if (newValue != null && decimal.TryParse(Convert.ToString(newValue, System.Globalization.CultureInfo.InvariantCulture),
                    System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out var value) && value != Value)
                Value = value;
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var edit = (SpinEdit)d;
            if (!Equals(edit.EditValue, e.NewValue)
                && !(edit.EditValue != null && decimal.TryParse(Convert.ToString(edit.EditValue, System.Globalization.CultureInfo.InvariantCulture),
                    System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out var current) && current == (decimal)e.NewValue))
                edit.EditValue = e.NewValue;
        }
    }

    public class ButtonEdit : TextEdit
    {
    }

    public class PopupBaseEdit : ButtonEdit
    {
        public static readonly DependencyProperty IsPopupOpenProperty = DependencyProperty.Register(
            nameof(IsPopupOpen), typeof(bool), typeof(PopupBaseEdit), new PropertyMetadata(false));

        public bool IsPopupOpen
        {
            get => (bool)GetValue(IsPopupOpenProperty);
            set => SetValue(IsPopupOpenProperty, value);
        }

        public void ShowPopup() => IsPopupOpen = true;

        public void ClosePopup() => IsPopupOpen = false;
    }

    public class LookUpEditBase : PopupBaseEdit
    {
        /// <summary>How long typed characters are joined into one search text.</summary>
        public static TimeSpan TextSearchTimeOut { get; set; } = TimeSpan.FromSeconds(1);

        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            nameof(ItemsSource), typeof(object), typeof(LookUpEditBase), new PropertyMetadata(null));

        public static readonly DependencyProperty DisplayMemberProperty = DependencyProperty.Register(
            nameof(DisplayMember), typeof(string), typeof(LookUpEditBase), new PropertyMetadata(null));

        public static readonly DependencyProperty ValueMemberProperty = DependencyProperty.Register(
            nameof(ValueMember), typeof(string), typeof(LookUpEditBase), new PropertyMetadata(null));

        public object ItemsSource
        {
            get => GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public string DisplayMember
        {
            get => (string)GetValue(DisplayMemberProperty);
            set => SetValue(DisplayMemberProperty, value);
        }

        public string ValueMember
        {
            get => (string)GetValue(ValueMemberProperty);
            set => SetValue(ValueMemberProperty, value);
        }
    }

    public class ComboBoxEdit : LookUpEditBase
    {
    }

    /// <summary>A camera device: the resolutions it offers and the one in use.</summary>
    public class CameraDevice
    {
        public System.Drawing.Size Resolution { get; set; }

        // No camera is opened here, so none is offered.
        public System.Collections.Generic.List<System.Drawing.Size> GetAvailableResolutions() => new();
    }

    /// <summary>Shows a camera picture; here it only holds the chosen device.</summary>
    public class CameraControl : Control
    {
        public static readonly DependencyProperty DeviceInfoProperty = DependencyProperty.Register(
            nameof(DeviceInfo), typeof(object), typeof(CameraControl), new PropertyMetadata(null));

        public object DeviceInfo
        {
            get => GetValue(DeviceInfoProperty);
            set => SetValue(DeviceInfoProperty, value);
        }

        /// <summary>The opened camera; null here, since no camera is opened.</summary>
        public CameraDevice Device { get; private set; }

        // A device: no camera is opened here, so the feed never starts and a snapshot is a blank
        // frame of the control's size.
        public void Start()
        {
        }

        public void Stop()
        {
        }

        public System.Windows.Media.Imaging.BitmapSource TakeSnapshot()
        {
            // Where the real control copies the current camera frame, this returns all-zero Bgra32
            // pixels, which are fully transparent. A control not yet laid out (0×0) still gives a
            // 1×1 image; a 200×100 control gives a 200×100 image with a stride of 800 bytes and a
            // buffer of 80,000 bytes.
            var width = System.Math.Max(1, (int)ActualWidth);
            var height = System.Math.Max(1, (int)ActualHeight);
            return System.Windows.Media.Imaging.BitmapSource.Create(width, height, 96, 96,
                System.Windows.Media.PixelFormats.Bgra32, null, new byte[width * height * 4], width * 4);
        }
    }
}
