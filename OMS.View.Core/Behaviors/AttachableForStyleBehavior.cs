/*
 * Lets a style add or remove a behavior of type TBehavior on an element by setting the
 * IsEnabledForStyle attached property to true or false. The change callback finds the element's
 * behavior collection and then either adds a new instance or removes the existing one, so each
 * element gets its own instance.
 */
using System.Linq;
using System.Windows;

using Microsoft.Xaml.Behaviors;

namespace OMS.View.Core.Behaviors;

public class AttachableForStyleBehavior<TComponent, TBehavior> : Behavior<TComponent> where TComponent : DependencyObject where TBehavior : AttachableForStyleBehavior<TComponent, TBehavior>, new()
{
	public static DependencyProperty IsEnabledForStyleProperty = DependencyProperty.RegisterAttached("IsEnabledForStyle", typeof(bool), typeof(AttachableForStyleBehavior<TComponent, TBehavior>), new FrameworkPropertyMetadata(false, OnIsEnabledForStyleChanged));

	public bool IsEnabledForStyle
	{
		get => (bool)GetValue(IsEnabledForStyleProperty);
		set => SetValue(IsEnabledForStyleProperty, value);
	}

	private static void OnIsEnabledForStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
		if (d is not UIElement element)
		{
			return;
		}

		var behaviors = Interaction.GetBehaviors(element);

		// The type comparison is exact, so an attached subclass of TBehavior is not matched.
		var behavior = behaviors.FirstOrDefault(b => b.GetType() == typeof(TBehavior)) as TBehavior;

		if (e.NewValue is false && behavior != null)
		{
			behaviors.Remove(behavior);
		}
		else if (e.NewValue is true && behavior is null)
		{
			behaviors.Add(new TBehavior());
		}
	}
}
