/*
 * Decides whether a TabItem's visible text contains a search term and publishes the answer as the
 * attached FitTextTerms flag on the tab. On Loaded, the tab content's TextBlocks (except any named
 * WaterMarkLabel), CheckBox contents and RadioButton contents are joined into FullBodyText on the
 * tab, and then the term check runs again. The check lives in the change callback of
 * TermToBeHighlighted. That callback acts only when the changed object is the behavior itself, so
 * the term must be set on the behavior, while FullBodyText and FitTextTerms live on the tab.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Xaml.Behaviors;
using OMS.View.Core.Extensions;
using System.Text;
using System;

namespace OMS.View.Core.Behaviors
{
    public class HighlightTermTabItemBehavior : Behavior<TabItem>
    {
        /// <summary>
        /// Defaults to an empty string, which counts as no term. Changes run OnTextChanged.
        /// </summary>
        public static readonly DependencyProperty TermToBeHighlightedProperty =
            DependencyProperty.RegisterAttached(
                "TermToBeHighlighted", typeof(string), typeof(HighlightTermTabItemBehavior)
                , new FrameworkPropertyMetadata("", OnTextChanged));

        public static readonly DependencyProperty FullBodyTextProperty =
            DependencyProperty.RegisterAttached(
                "FullBodyText", typeof(string), typeof(HighlightTermTabItemBehavior));

        /// <summary>
        /// The result flag on the tab. It is false until a check finds the term.
        /// </summary>
        public static readonly DependencyProperty FitTextTermsProperty =
            DependencyProperty.RegisterAttached(
                "FitTextTerms", typeof(bool), typeof(HighlightTermTabItemBehavior)
                    , new FrameworkPropertyMetadata(false));

        public static string GetTermToBeHighlighted(FrameworkElement frameworkElement)
        {
            return (string) frameworkElement.GetValue(TermToBeHighlightedProperty);
        }

        public static void SetTermToBeHighlighted(FrameworkElement frameworkElement, string value)
        {
            frameworkElement.SetValue(TermToBeHighlightedProperty, value);
        }

        public static string GetFullBodyText(FrameworkElement frameworkElement)
        {
            return (string) frameworkElement.GetValue(FullBodyTextProperty);
        }

        public static void SetFullBodyText(FrameworkElement frameworkElement, string value)
        {
            frameworkElement.SetValue(FullBodyTextProperty, value);
        }

        public static bool GetFitTextTerms(FrameworkElement frameworkElement)
        {
            return (bool) frameworkElement.GetValue(FitTextTermsProperty);
        }

        public static void SetFitTextTerms(FrameworkElement frameworkElement, bool value)
        {
            frameworkElement.SetValue(FitTextTermsProperty, value);
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Loaded += AssociatedObjectOnLoaded;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.Loaded -= AssociatedObjectOnLoaded;
            base.OnDetaching();
        }

        private void AssociatedObjectOnLoaded(object sender, RoutedEventArgs e)
        {
            var sb = new StringBuilder();
            // Content that is not a DependencyObject, such as a plain string, gives nothing to
            // search, so FullBodyText and the flag are left as they were.
            if (AssociatedObject.Content is not DependencyObject content)
                return;

            // Blocks with no name are kept, because a null Name makes the comparison yield null,
            // which is not true.
            var textBoxes = content.FindVisualChildren<TextBlock>().ToList()
                              .Where(x => x.Name?.Equals("WaterMarkLabel", StringComparison.InvariantCulture) != true)
                              .ToList();
            foreach (var textBox in textBoxes)
            {
                // Each piece gets a leading space, so blocks "Name" and "Age" give " Name Age" and
                // words from different controls do not run together.
                sb.Append($" {textBox.Text}");
            }

            var checkBoxes = content.FindVisualChildren<CheckBox>().ToList();
            foreach (var checkBox in checkBoxes)
            {
                // Content is formatted by the interpolation. Null content adds only the space.
                sb.Append($" {checkBox.Content}");
            }

            var radioButtons = content.FindVisualChildren<RadioButton>().ToList();
            foreach (var radioButton in radioButtons)
            {
                sb.Append($" {radioButton.Content}");
            }

            var text = sb.ToString();
            // The text is empty only when no matching controls were found. In that case the
            // earlier FullBodyText and flag stay in place.
            if (!string.IsNullOrEmpty(text))
            {
                SetFullBodyText(AssociatedObject, text);
                // The term is read from the behavior, not the tab, because that is where
                // OnTextChanged expects it to be set.
                var term = GetValue(TermToBeHighlightedProperty);
                // Synthetic arguments whose old and new values are the same term rerun the check
                // against the freshly gathered text.
                OnTextChanged(this, new DependencyPropertyChangedEventArgs(TermToBeHighlightedProperty, term, term));
            }
        }

        private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var fitTextTerms = false;
            if (d is not HighlightTermTabItemBehavior behavior)
                return;

            if (behavior.AssociatedObject == null)
                return;

            var textToHighlight = e.NewValue as string;
            // A null or empty term clears the flag.
            if (textToHighlight == null || string.IsNullOrEmpty(textToHighlight))
            {
                SetFitTextTerms(behavior.AssociatedObject, false);
                return;
            }

            // FitTextTerms is worked out when the term changes or the text is gathered, against
            // whatever FullBodyText holds at that moment.
            var fullBodyText = GetFullBodyText(behavior.AssociatedObject);
            if (!string.IsNullOrEmpty(fullBodyText))
            {
                // This is a case-insensitive, invariant-culture substring test. For example, the
                // term "age" against " Name Age" sets the flag to true.
                if (fullBodyText.Contains(textToHighlight, StringComparison.InvariantCultureIgnoreCase))
                {
                    fitTextTerms = true;
                }
            }

            SetFitTextTerms(behavior.AssociatedObject, fitTextTerms);
        }
    }
}
