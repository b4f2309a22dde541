/*
 * Renders a TextBlock's text as runs, with every case-insensitive occurrence of a search term
 * shown on a yellow background. Both attached properties share one callback, so changing either
 * rebuilds the runs from the current pair. The text is split so that each occurrence of the term
 * becomes its own piece, and each piece equal to the term gets the highlight.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Documents;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace OMS.View.Core.Extensions;

public static class HighlightTermExtension
{
    public static readonly DependencyProperty TextProperty = DependencyProperty.RegisterAttached("Text", typeof(string), 
        typeof(HighlightTermExtension), new FrameworkPropertyMetadata("", OnTextChanged));

    public static readonly DependencyProperty TermToBeHighlightedProperty = DependencyProperty.RegisterAttached("TermToBeHighlighted", typeof(string), 
        typeof(HighlightTermExtension), new FrameworkPropertyMetadata("", OnTextChanged));

    public static string GetText(FrameworkElement frameworkElement)
    {
        return (string)frameworkElement.GetValue(TextProperty);
    }

    public static void SetText(FrameworkElement frameworkElement, string value)
    {
        frameworkElement.SetValue(TextProperty, value);
    }

    public static string GetTermToBeHighlighted(FrameworkElement frameworkElement)
    {
        return (string)frameworkElement.GetValue(TermToBeHighlightedProperty);
    }

    public static void SetTermToBeHighlighted(FrameworkElement frameworkElement, string value)
    {
        frameworkElement.SetValue(TermToBeHighlightedProperty, value);
    }

    /// <summary>
    /// Other element types accept the properties but display nothing from them.
    /// </summary>
    private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is TextBlock textBlock)
        {
            SetTextBlockTextAndHighlightTerm(textBlock, GetText(textBlock), GetTermToBeHighlighted(textBlock));
        }
    }

    private static void SetTextBlockTextAndHighlightTerm(TextBlock textBlock, string text, string termToBeHighlighted)
    {
        // Resetting Text drops the runs built for earlier values before new ones are appended.
        textBlock.Text = string.Empty;
        if (string.IsNullOrWhiteSpace(text))
        {
            return;
        }

        // Without a term or a match, the whole text becomes one plain run.
        if (string.IsNullOrWhiteSpace(termToBeHighlighted) || !ContainsTermIgnoreCase(text, termToBeHighlighted))
        {
            AddPartToTextBlock(textBlock, text);
            return;
        }

        var parts = SplitTextIntoTermAndNotTermParts(text, termToBeHighlighted);
        foreach (var textPart in parts)
        {
            AddPartToTextBlockAndHighlightIfNecessary(textBlock, termToBeHighlighted, textPart);
        }
    }

    private static bool ContainsTermIgnoreCase(string text, string termToBeHighlighted)
    {
        return text.IndexOf(termToBeHighlighted, StringComparison.OrdinalIgnoreCase) >= 0;
    }

    private static void AddPartToTextBlockAndHighlightIfNecessary(TextBlock textBlock, string termToBeHighlighted, string textPart)
    {
        // Matching ignores case, so each highlighted piece keeps the casing found in the text.
        if (string.Equals(textPart, termToBeHighlighted, StringComparison.OrdinalIgnoreCase))
        {
            AddHighlightedPartToTextBlock(textBlock, textPart);
            return;
        }

        AddPartToTextBlock(textBlock, textPart);
    }

    private static void AddPartToTextBlock(TextBlock textBlock, string part)
    {
        textBlock.Inlines.Add(new Run
        {
            Text = part,
            FontWeight = FontWeights.Normal
        });
    }

    private static void AddHighlightedPartToTextBlock(TextBlock textBlock, string part)
    {
        textBlock.Inlines.Add(new Run
        {
            Text = part,
            FontWeight = FontWeights.Normal,
            Background = new SolidColorBrush(Colors.Yellow),
            Foreground = new SolidColorBrush(Colors.Black)
        });
    }

    /// <summary>
    /// The capturing group makes Regex.Split keep matches as pieces, and Regex.Escape makes the
    /// term literal. Example: "Order ORD" with "ord" splits into "", "Ord", "er ", "ORD", "", and
    /// dropping the empties leaves "Ord", "er ", "ORD". Null or empty input returns a one-item list
    /// holding the text unchanged, even when it is null.
    /// </summary>
    public static List<string> SplitTextIntoTermAndNotTermParts(string text, string term)
    {
        if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(term))
        {
            return new List<string>{ text };
        }
        return Regex.Split(text, $"({Regex.Escape(term)})", RegexOptions.IgnoreCase).Where(p => !string.IsNullOrEmpty(p)).ToList();
    }
}
