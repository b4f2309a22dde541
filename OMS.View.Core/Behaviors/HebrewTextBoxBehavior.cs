/*
 * Keeps a TextBox's FlowDirection in step with whether IsHebrewText reports its Text as Hebrew. A
 * property-descriptor value-changed hook drives updates after attach. Unload removes the hook, and
 * Load restores it and reapplies the direction, so edits made while unloaded are still reflected.
 * OnDetaching removes the hook and both event subscriptions.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using OMS.Shared.Common.Extensions;

namespace OMS.View.Core.Behaviors
{
    /// <summary>
    /// Same rule as HebrewTextBlockBehavior, for a TextBox: right-to-left when IsHebrewText reports
    /// Hebrew, left-to-right otherwise.
    /// </summary>
    public class HebrewTextBoxBehavior : AttachableForStyleBehavior<TextBox, HebrewTextBoxBehavior>
    {
        /// <summary>
        /// Shared by every instance; each Add or Remove call passes its own box, so hooks stay per
        /// box.
        /// </summary>
        private static readonly DependencyPropertyDescriptor TextDependencyProperty = DependencyPropertyDescriptor.FromProperty(TextBox.TextProperty, typeof(TextBox));

        protected override void OnAttached()
        {
            base.OnAttached();
            // Applied at attach because the value-changed hook fires only on later edits.
            this.AssociatedObject.FlowDirection = this.AssociatedObject.Text.IsHebrewText()
                ? FlowDirection.RightToLeft
                : FlowDirection.LeftToRight;
            HebrewTextBoxBehavior.TextDependencyProperty.AddValueChanged(this.AssociatedObject, this.AssociatedObject_TextChanged);
            this.AssociatedObject.Unloaded += this.AssociatedObject_Unloaded;
            this.AssociatedObject.Loaded += this.AssociatedObject_Loaded;
        }

        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            // Removing before adding keeps one handler: the first Load after OnAttached would
            // otherwise hook the box a second time.
            HebrewTextBoxBehavior.TextDependencyProperty.RemoveValueChanged(this.AssociatedObject, this.AssociatedObject_TextChanged);
            HebrewTextBoxBehavior.TextDependencyProperty.AddValueChanged(this.AssociatedObject, this.AssociatedObject_TextChanged);
            // Same remove-then-add pattern, since OnAttached already subscribed Unloaded once.
            this.AssociatedObject.Unloaded -= this.AssociatedObject_Unloaded;
            this.AssociatedObject.Unloaded += this.AssociatedObject_Unloaded;
            // Text set while unloaded raised no hook, so the direction is recomputed here.
            this.AssociatedObject_TextChanged(this.AssociatedObject, EventArgs.Empty);
        }

        /// <summary>
        /// Removed on unload because the descriptor keeps a strong reference to the handler and
        /// would keep the box alive. A later reload hooks it again.
        /// </summary>
        private void AssociatedObject_Unloaded(object sender, RoutedEventArgs e)
        {
            HebrewTextBoxBehavior.TextDependencyProperty.RemoveValueChanged(this.AssociatedObject, this.AssociatedObject_TextChanged);
            // Loaded stays subscribed so that a later reload can restore both hooks.
            this.AssociatedObject.Unloaded -= this.AssociatedObject_Unloaded;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            HebrewTextBoxBehavior.TextDependencyProperty.RemoveValueChanged(this.AssociatedObject, this.AssociatedObject_TextChanged);
            this.AssociatedObject.Loaded -= this.AssociatedObject_Loaded;
            this.AssociatedObject.Unloaded -= this.AssociatedObject_Unloaded;
        }

        private void AssociatedObject_TextChanged(object sender, EventArgs e)
        {
            var textBox = sender as TextBox;
            if (textBox is null)
                return;

            // Runs on every text change, e.g. typing a Hebrew letter into empty text flips the box
            // to right-to-left.
            textBox.FlowDirection = textBox.Text.IsHebrewText() ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
        }
    }
}
