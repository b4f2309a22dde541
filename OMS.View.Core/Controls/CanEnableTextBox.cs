/*
 * A TextBox subclass whose static constructor overrides the IsEnabled metadata for this type only,
 * so instances default to enabled and each set passes through a changed callback and a coercion
 * callback.
 */
using System.Windows;
using System.Windows.Controls;

namespace OMS.View.Core.Controls
{
    #region

    

    #endregion

    public class CanEnableTextBox : TextBox
    {
        #region Constructors

        static CanEnableTextBox()
        {
            // Other TextBox instances keep the base metadata, and the coercion callback returns
            // the value unchanged.
            IsEnabledProperty.OverrideMetadata(typeof(CanEnableTextBox), new UIPropertyMetadata(true, IsEnabledPropertyChanged, CoerceIsEnabled));
        }

        private static void IsEnabledPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs args)
        {
            // newly set value -> don't use '(bool)args.NewValue'
        }

        private static object CoerceIsEnabled(DependencyObject source, object value)
        {
            // don't use 'unboxing (bool)value'
            return value;
        }

        #endregion
    }
}
