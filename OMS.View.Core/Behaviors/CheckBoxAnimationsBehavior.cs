/*
 * Slides an ellipse 14 units right over 0.2 seconds when its CheckBox is checked, and back when it
 * is unchecked, by giving the ellipse a new TranslateTransform and animating its X. On attach the
 * behavior looks up the CheckBox through FindParent and subscribes to its events. Loaded, and the
 * first layout pass with a nonzero size, both move an already-checked box to the checked position.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

using Microsoft.Xaml.Behaviors;

using OMS.View.Core.Extensions;

namespace OMS.View.Core.Behaviors;

public class CheckBoxAnimationsBehavior : Behavior<Ellipse>
{
	private CheckBox _checkBox;
	private bool _isLoaded;

	protected override void OnAttached()
	{
		// If no CheckBox is found, no handlers are attached and the ellipse never moves.
		_checkBox = AssociatedObject.FindParent<CheckBox>();
		if (_checkBox != null)
		{
			_checkBox.Loaded += CheckBoxOnLoaded;
			_checkBox.Checked += OnChecked;
			_checkBox.Unchecked += OnUnchecked;
			_checkBox.LayoutUpdated += CheckBox_IsVisibleChanged;
		}
	}

	protected override void OnDetaching()
	{
		if (_checkBox != null)
		{
			_checkBox.Loaded -= CheckBoxOnLoaded;
			_checkBox.Checked -= OnChecked;
			_checkBox.Unchecked -= OnUnchecked;
			_checkBox.LayoutUpdated -= CheckBox_IsVisibleChanged;
		}

		base.OnDetaching();
	}

	private void CheckBox_IsVisibleChanged(object sender, EventArgs e)
	{
		// LayoutUpdated fires on every layout pass, so the handler unhooks itself as soon as the
		// box has a size, and the initial position is applied only once through this route.
		if (_checkBox.ActualHeight > 0 || _checkBox.ActualWidth > 0)
		{
			_checkBox.LayoutUpdated -= CheckBox_IsVisibleChanged;
			ValidateIsCheckedValue();
		}
	}

	private void CheckBoxOnLoaded(object sender, RoutedEventArgs routedEventArgs)
	{
		// _isLoaded stops later Loaded events, such as when the box is re-added to the tree, from
		// replaying the slide.
		if (!_isLoaded)
		{
			ValidateIsCheckedValue();
			_isLoaded = true;
		}
	}

	private void OnUnchecked(object sender, RoutedEventArgs routedEventArgs)
	{
		// A new transform each time restarts the slide from its start value; unchecking always
		// animates X from 14 to 0.
		AssociatedObject.RenderTransform = new TranslateTransform();
		var animation = new DoubleAnimation(14, 0, new Duration(TimeSpan.FromSeconds(0.2)));
		Storyboard.SetTarget(animation, AssociatedObject.RenderTransform);
		AssociatedObject.RenderTransform.BeginAnimation(TranslateTransform.XProperty, animation);
	}

	private void OnChecked(object sender, RoutedEventArgs routedEventArgs)
	{
		AnimateChecked();
	}

	private void AnimateChecked()
	{
		AssociatedObject.RenderTransform = new TranslateTransform();
		var animation = new DoubleAnimation(0, 14, new Duration(TimeSpan.FromSeconds(0.2)));
		Storyboard.SetTarget(animation, AssociatedObject.RenderTransform);
		AssociatedObject.RenderTransform.BeginAnimation(TranslateTransform.XProperty, animation);
	}

	private void ValidateIsCheckedValue()
	{
		// Only true moves the ellipse; false or an indeterminate null leaves it at its
		// untransformed position.
		if(_checkBox.IsChecked.HasValue)
		{
			if (_checkBox.IsChecked.Value)
			{
				AnimateChecked();
			}
		}
	}
}
