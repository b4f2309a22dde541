/*
 * Code-behind for a WPF user control with one bindable string property that its markup can read,
 * plus a constructor that loads that markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace OMS.Controls.TransactionPanels.Controls;

/// <summary>
/// Interaction logic for OrderPaymentTermsTotalsControl.xaml
/// </summary>
public partial class OrderPaymentTermsTotalsControl : UserControl
{
    /// <summary>
    /// UIPropertyMetadata with a null default means the property stays null until a parent binding
    /// or setter assigns a value.
    /// </summary>
    public static readonly DependencyProperty DepositOrderTypeNameProperty = DependencyProperty.Register(nameof(DepositOrderTypeName), typeof(string), typeof(OrderPaymentTermsTotalsControl), new UIPropertyMetadata(null));
    /// <summary>
    /// Declared as nullable to match the null default, so readers must handle an unset value.
    /// </summary>
    public string? DepositOrderTypeName
    {
        get => (string?)GetValue(DepositOrderTypeNameProperty);
        set => SetValue(DepositOrderTypeNameProperty, value);
    }
    public OrderPaymentTermsTotalsControl()
    {
        InitializeComponent();
    }
}
