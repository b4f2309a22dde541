/*
 * Sets a TextBlock's FlowDirection to right-to-left when IsHebrewText judges its text Hebrew, and
 * to left-to-right otherwise, and keeps it current as Text changes. A shared
 * DependencyPropertyDescriptor watches Text on the attached block. The Unloaded handler drops that
 * watch. The Loaded handler restores it and recomputes the direction, so a block that leaves and
 * re-enters the visual tree resumes tracking. Detaching removes every hook.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using OMS.Shared.Common.Extensions;

namespace OMS.View.Core.Behaviors
{
    public class HebrewTextBlockBehavior : AttachableForStyleBehavior<TextBlock, HebrewTextBlockBehavior>
    {
        /// <summary>
        /// Static and shared by all instances; each instance registers its own handler against its
        /// own block through it.
        /// </summary>
        private static readonly DependencyPropertyDescriptor TextDependencyProperty = DependencyPropertyDescriptor.FromProperty(TextBlock.TextProperty, typeof(TextBlock));

        protected override void OnAttached()
        {
            base.OnAttached();
            // Applied at once, so the direction is right before the first Text change arrives.
            this.AssociatedObject.FlowDirection = this.AssociatedObject.Text.IsHebrewText()
                ? FlowDirection.RightToLeft
                : FlowDirection.LeftToRight;
            HebrewTextBlockBehavior.TextDependencyProperty.AddValueChanged(this.AssociatedObject, this.AssociatedObject_TextChanged);
            this.AssociatedObject.Unloaded += this.AssociatedObject_Unloaded;
            this.AssociatedObject.Loaded += this.AssociatedObject_Loaded;
        }

        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            // Removing before adding keeps the handler registered only once when Loaded fires
            // without an Unloaded in between, as on the first load after attach.
            HebrewTextBlockBehavior.TextDependencyProperty.RemoveValueChanged(this.AssociatedObject, this.AssociatedObject_TextChanged);
            HebrewTextBlockBehavior.TextDependencyProperty.AddValueChanged(this.AssociatedObject, this.AssociatedObject_TextChanged);
            // Same remove-then-add pattern, so the Unloaded handler is not subscribed twice.
            this.AssociatedObject.Unloaded -= this.AssociatedObject_Unloaded;
            this.AssociatedObject.Unloaded += this.AssociatedObject_Unloaded;
            // Text may have changed while the block was unloaded and unwatched, so the direction
            // is recomputed here.
            this.AssociatedObject_TextChanged(this.AssociatedObject, EventArgs.Empty);
        }

        /// <summary>
        /// The descriptor's value-changed hook holds a strong reference to the handler, so it is
        /// removed on unload to let the block be collected. It is added back when the block loads
        /// again.
        /// </summary>
        private void AssociatedObject_Unloaded(object sender, RoutedEventArgs e)
        {
            HebrewTextBlockBehavior.TextDependencyProperty.RemoveValueChanged(this.AssociatedObject, this.AssociatedObject_TextChanged);
            this.AssociatedObject.Unloaded -= this.AssociatedObject_Unloaded;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            HebrewTextBlockBehavior.TextDependencyProperty.RemoveValueChanged(this.AssociatedObject, this.AssociatedObject_TextChanged);
            this.AssociatedObject.Loaded -= this.AssociatedObject_Loaded;
            this.AssociatedObject.Unloaded -= this.AssociatedObject_Unloaded;
        }

        private void AssociatedObject_TextChanged(object sender, EventArgs e)
        {
            // The sender is the block, whether the call comes from the descriptor or from the
            // Loaded handler.
            var textBlock = sender as TextBlock;
            if (textBlock is null)
                return;

            textBlock.FlowDirection = textBlock.Text.IsHebrewText() ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
        }
    }
}
