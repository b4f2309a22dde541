/*
 * A user control that declares one bindable OverrideCommandParameter property, which defaults to
 * null.
 */
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.AccountLock;

public partial class AccountLockBanner : UserControl
{
    public static readonly DependencyProperty OverrideCommandParameterProperty = DependencyProperty.Register("OverrideCommandParameter", typeof(object), typeof(AccountLockBanner), new PropertyMetadata(null));

    public AccountLockBanner()
    {
        InitializeComponent();
    }

    /// <summary>
    /// The CLR wrapper only forwards to GetValue and SetValue, and WPF bindings bypass it, so logic
    /// placed here would not run for them.
    /// </summary>
    public object OverrideCommandParameter
    {
        get { return GetValue(OverrideCommandParameterProperty); }
        set { SetValue(OverrideCommandParameterProperty, value); }
    }
}
