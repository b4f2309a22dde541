/*
 * Runs LoadItemsCommand with SelectedItem as its parameter each time the attached ToolTip opens.
 * The Opened handler is added in OnAttached and removed in OnDetaching.
 */
using System.Windows;
using System.Windows.Controls;

using MireDex.Client.Commands;

using Microsoft.Xaml.Behaviors;

namespace OMS.Controls.Behaviors;
public class ToolTipBehavior : Behavior<ToolTip>
{
	public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(
	"SelectedItem", typeof(object), typeof(ToolTipBehavior), new FrameworkPropertyMetadata(null));
	public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }

	public static readonly DependencyProperty LoadItemsCommandProperty = DependencyProperty.Register(
	"LoadItemsCommand", typeof(DelegateCommand), typeof(ToolTipBehavior), new FrameworkPropertyMetadata(null));
	public DelegateCommand LoadItemsCommand { get => (DelegateCommand)GetValue(LoadItemsCommandProperty); set => SetValue(LoadItemsCommandProperty, value); }


	protected override void OnAttached()
	{
		base.OnAttached();

		AssociatedObject.Opened += AssociatedObject_Opened;
	}

	private void AssociatedObject_Opened(object sender, RoutedEventArgs e)
	{
		// A null command is skipped, and CanExecute is not checked before Execute.
		LoadItemsCommand?.Execute(SelectedItem);
	}

	protected override void OnDetaching()
	{
		base.OnDetaching();

		AssociatedObject.Opened -= AssociatedObject_Opened;
	}
}
