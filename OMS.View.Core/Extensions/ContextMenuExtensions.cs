using System.Windows;
using System.Windows.Controls;
using MireDex.Client.Commands;

namespace OMS.View.Core.Extensions;

/// <summary>
/// Provides attached behaviors for Controls (especially the DataGrid) via WPF DependencyProperties.
/// </summary>
public class ContextMenuExtensions
{
    /// <summary>
    /// This property is meant to add an ElementName binding for a command of a DataContext.
    /// This is used so that a command of a DataContext can be bound to a ContextMenu, which is not Parent-Child of its DataContext (e.g. if used in a ControlTemplate).
    /// </summary>
    public static readonly DependencyProperty BeforeOpenCommandProperty = DependencyProperty.RegisterAttached(
        "BeforeOpenCommand",
        typeof(AsyncDelegateCommand<bool>),
        typeof(ContextMenuExtensions),
        new PropertyMetadata(null, BeforeOpenCommandChanged)
    );

    public static AsyncDelegateCommand<bool> GetBeforeOpenCommand(UIElement element)
    {
        return (AsyncDelegateCommand<bool>)element.GetValue(BeforeOpenCommandProperty);
    }

    public static void SetBeforeOpenCommand(UIElement element, AsyncDelegateCommand<bool> value)
    {
        element.SetValue(BeforeOpenCommandProperty, value);
    }

    /// <summary>
    /// Keeps a single ContextMenuOpening handler on the control while a command is set,
    /// and removes it when the value is reset to null.
    /// </summary>
    private static void BeforeOpenCommandChanged(DependencyObject dependencyObject,
        DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
    {
        if (dependencyObject is Control dataGrid)
        {
            dataGrid.ContextMenuOpening -= SenderOnContextMenuOpening;
            if (dependencyPropertyChangedEventArgs.NewValue != null)
            {
                dataGrid.ContextMenuOpening += SenderOnContextMenuOpening;
            }
        }
    }

    /// <summary>
    /// Runs the command with true before the menu opens; the returned task is not awaited, so the
    /// menu may open before the command completes.
    /// </summary>
    private static void SenderOnContextMenuOpening(object o, ContextMenuEventArgs contextMenuEventArgs)
    {
        if (o is Control c)
        {
            // Nothing happens when no command is attached.
            GetBeforeOpenCommand(c)?.ExecuteAsync(true);
        }
    }
}
