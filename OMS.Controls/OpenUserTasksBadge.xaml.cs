/*
 * Shows a badge for open tasks. The badge is visible only while Count is above zero, and its
 * tooltip gives the count. Tasks is copied straight into the TasksList items. Clicking a task item
 * runs OpenTaskCommand with that item's data context, then unchecks the popup toggle.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace OMS.Controls
{
  /// <summary>
  /// Provides a badge for open user tasks
  /// </summary>
  public partial class OpenUserTasksBadge : UserControl
  {
    public static readonly DependencyProperty CountProperty = DependencyProperty.Register(
      nameof(Count),
      typeof(int),
      typeof(OpenUserTasksBadge),
      new PropertyMetadata(0, CountPropertyChangedCallback));

    public static readonly DependencyProperty TasksProperty = DependencyProperty.Register(
      nameof(Tasks),
      typeof(IEnumerable),
      typeof(OpenUserTasksBadge),
      new PropertyMetadata(null, TasksPropertyChangedCallback));

    public static readonly DependencyProperty OpenTaskCommandProperty = DependencyProperty.Register(
      nameof(OpenTaskCommand),
      typeof(ICommand),
      typeof(OpenUserTasksBadge));

    public OpenUserTasksBadge()
    {
      InitializeComponent();
    }

    public int Count
    {
      get => (int)GetValue(CountProperty);

      set => SetValue(CountProperty, value);
    }

    public IEnumerable Tasks
    {
      get => (IEnumerable)GetValue(TasksProperty);

      set => SetValue(TasksProperty, value);
    }

    public ICommand OpenTaskCommand
    {
      get => (ICommand)GetValue(OpenTaskCommandProperty);

      set => SetValue(OpenTaskCommandProperty, value);
    }

    /// <summary>
    /// Runs only when Count changes. For example, a change to 3 shows RootPanel with the tooltip "3
    /// open task(s)", while 0 or a negative value collapses the panel.
    /// </summary>
    private static void CountPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      if (d is OpenUserTasksBadge control)
      {
        var newCount = (int)e.NewValue;

        control.RootPanel.Visibility = newCount > 0 ? Visibility.Visible : Visibility.Collapsed;
        control.OpenTasksPopupToggle.ToolTip = $"{newCount} open task(s)";
      }
    }

    private static void TasksPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      if (d is OpenUserTasksBadge control)
      {
        // A null value clears the list.
        control.TasksList.ItemsSource = e.NewValue as IEnumerable;
      }
    }

    private void OnTaskClick(object sender, MouseButtonEventArgs e)
    {
      // Each task row's data context is the task object itself, so it becomes the command
      // parameter.
      var dataContext = (sender as FrameworkElement)?.DataContext;

      // The command runs only when there is a data context, a command is set and CanExecute
      // accepts the parameter.
      if (dataContext != null && OpenTaskCommand is { } command)
      {
        if (command.CanExecute(dataContext))
        {
          command.Execute(dataContext);
        }
      }

      // The popup toggle is unchecked whether or not the command ran.
      OpenTasksPopupToggle.IsChecked = false;
    }
  }
}
