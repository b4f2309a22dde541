/*
 * A user control that shows a backdrop border and dims it according to the Hidden property.
 * Setting Hidden to true sets the border's opacity to 100, and setting it back to false sets it to
 * 0.65. Show is a plain bool dependency property with no change callback of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;

namespace OMS.View.Core.Controls
{

    public partial class NoAccessBackDrop : UserControl
    {

        public static readonly DependencyProperty ShowProperty = DependencyProperty.Register(nameof(Show), typeof(bool), typeof(NoAccessBackDrop));

        public static readonly DependencyProperty HiddenProperty = DependencyProperty.Register(nameof(Hidden), typeof(bool), typeof(NoAccessBackDrop), new PropertyMetadata(defaultValue: false, HiddenPropertyChanged));


        public bool Show
        {
            get => (bool)GetValue(ShowProperty);
            set => SetValue(ShowProperty, value);
        }

        public bool Hidden
        {
            get => (bool)GetValue(HiddenProperty);
            set => SetValue(HiddenProperty, value);
        }

        public NoAccessBackDrop()
        {
            InitializeComponent();
        }


        /// <summary>
        /// WPF calls this only when Hidden actually changes value. Because Hidden defaults to
        /// false, the 0.65 branch runs only after Hidden has been true. Until then the border keeps
        /// whatever opacity the XAML gives it.
        /// </summary>
        private static void HiddenPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not NoAccessBackDrop noAccess) return;
            if ((bool)e.NewValue)
            {
                noAccess.BorderBackdrop.Opacity = 100d;
                return;
            }

            noAccess.BorderBackdrop.Opacity = 0.65d;
        }
    }
}
