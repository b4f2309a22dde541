/*
 * Requests users for an order by running LoadUsersCommand with the order id. The command decides
 * where the results go, and UsersList is only read here to tell whether users were already
 * supplied. A load starts from two directions: when OrderId changes to a non-null value, and when
 * the command arrives after OrderId is already set and UsersList is still null. This covers either
 * order of assigning the two properties.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace OMS.Controls
{
  /// <summary>
  /// Interaction logic for OrderViewControl.xaml
  /// </summary>
  public partial class OrderViewControl
  {
    public static readonly DependencyProperty OrderIdProperty =
      DependencyProperty.Register(nameof(OrderId), typeof(long?),
        typeof(OrderViewControl), new PropertyMetadata(null, OrderIdChanged));

    public static readonly DependencyProperty UsersListProperty =
      DependencyProperty.Register(nameof(UsersList), typeof(IList<string>),
        typeof(OrderViewControl), new PropertyMetadata(null));

    public static readonly DependencyProperty LoadUsersCommandProperty =
      DependencyProperty.Register(nameof(LoadUsersCommand), typeof(ICommand),
        typeof(OrderViewControl), new PropertyMetadata(null, LoadUsersChanged));

    public OrderViewControl()
    {
      InitializeComponent();
    }

    public long? OrderId
    {
      get => (long?)GetValue(OrderIdProperty);

      set => SetValue(OrderIdProperty, value);
    }

    public IList<string> UsersList
    {
      get => (IList<string>)GetValue(UsersListProperty);

      set => SetValue(UsersListProperty, value);
    }

    public ICommand LoadUsersCommand
    {
      get => (ICommand)GetValue(LoadUsersCommandProperty);

      set => SetValue(LoadUsersCommandProperty, value);
    }

    private static void OrderIdChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      (d as OrderViewControl)?.OnOrderIdChanged((long?)e.NewValue);
    }

    /// <summary>
    /// A null id does nothing. Each non-null change runs the command with the new id.
    /// </summary>
    private void OnOrderIdChanged(long? newOrderId)
    {
      if (newOrderId is { })
      {
        // The command is executed directly, without a CanExecute check.
        LoadUsersCommand?.Execute(newOrderId);
      }
    }

    private static void LoadUsersChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      if (d is OrderViewControl userOrderList)
      {
        // Covers the case where the command is set after the id. For example, if OrderId is set to
        // 42 while the command is null, nothing loads. When the command is set later and UsersList
        // is still null, the load runs with 42.
        if (userOrderList.OrderId is { } && userOrderList.UsersList is null)
        {
          userOrderList.OnOrderIdChanged(userOrderList.OrderId);
        }
      }
    }
  }
}
