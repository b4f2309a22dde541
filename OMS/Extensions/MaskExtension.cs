/*
 * Turns a TextBox into masked input through attached properties built on
 * System.ComponentModel.MaskedTextProvider. Setting Mask creates a provider for the element,
 * stores it in the MaskedTextProvider attached property and hooks text input, key presses, and Cut
 * and Paste command execution. TextChanged does the same when the TextBox has no provider yet.
 * IsEnabled picks the mode: when true, edits go through the provider and the TextBox shows its
 * display string; when false, the same handlers splice plain strings. Every edit ends in the
 * private SetText, which writes both TextBox.Text and the attached Text that holds the clean
 * value.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using OMS.Utils.Extensions;

namespace OMS.Extensions
{
    public static class MaskExtension
    {
        /// <summary>
        /// Per-element provider that every handler reads. It is created only by MaskChanged or
        /// TextChanged, and the input hooks are attached at that same moment.
        /// </summary>
        public static readonly DependencyProperty MaskedTextProviderProperty = DependencyProperty.RegisterAttached(
            "MaskedTextProvider",
            typeof(System.ComponentModel.MaskedTextProvider),
            typeof(MaskExtension),
            new PropertyMetadata(default(System.ComponentModel.MaskedTextProvider)));
        public static System.ComponentModel.MaskedTextProvider GetMaskedTextProvider(UIElement element)
        {
            return (System.ComponentModel.MaskedTextProvider)element.GetValue(MaskedTextProviderProperty);
        }
        public static void SetMaskedTextProvider(UIElement element, System.ComponentModel.MaskedTextProvider value)
        {
            element.SetValue(MaskedTextProviderProperty, value);
        }

        /// <summary>
        /// Changing Mask builds a provider only when the element has none, so a later Mask value is
        /// not applied to an existing provider.
        /// </summary>
        public static readonly DependencyProperty MaskProperty = DependencyProperty.RegisterAttached(
            "Mask",
            typeof(string),
            typeof(MaskExtension),
            new PropertyMetadata(default(string), MaskChanged));
        public static string GetMask(UIElement element)
        {
            return (string)element.GetValue(MaskProperty);
        }
        public static void SetMask(UIElement element, string value)
        {
            element.SetValue(MaskProperty, value);
        }

        /// <summary>
        /// Both accessors pass the value through ClearSpecialSymbols, and a null written by SetText
        /// is stored as an empty string.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.RegisterAttached(
            "Text",
            typeof(string),
            typeof(MaskExtension),
            new PropertyMetadata(default(string), TextChanged));
        public static string GetText(UIElement element)
        {
            string value = (string)element.GetValue(TextProperty);

            return value?.ClearSpecialSymbols();
        }
        public static void SetText(UIElement element, string value)
        {
            element.SetValue(TextProperty, value?.ClearSpecialSymbols() ?? string.Empty);
        }

        /// <summary>
        /// Defaults to false, so a TextBox edits plain text until masking is switched on.
        /// </summary>
        public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.RegisterAttached(
            "IsEnabled",
            typeof(bool),
            typeof(MaskExtension),
            new PropertyMetadata(false, IsEnabledChanged));
        public static bool GetIsEnabled(UIElement element)
        {
            return (bool)element.GetValue(IsEnabledProperty);
        }
        public static void SetIsEnabled(UIElement element, bool value)
        {
            element.SetValue(IsEnabledProperty, value);
        }
        /// <summary>
        /// Does nothing until a provider exists. When the flag turns on, the stored Text is loaded
        /// into the provider. The refresh at the end runs in both directions: with masking on, the
        /// TextBox shows the display string; with it off, the TextBox shows the provider's plain
        /// value. In both cases the caret goes to 0.
        /// </summary>
        private static void IsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is TextBox element)
            {
                var maskedText = GetMaskedTextProvider(element);

                if (maskedText != null)
                {
                    if (GetIsEnabled(element))
                    {
                        string cleanText = GetText(element);

                        //Wrzuca tekst jakis taki w TextBox
                        if (string.IsNullOrEmpty(cleanText) || !maskedText.Set(cleanText))
                        {
                            // An empty value, or one the provider rejects, clears both the
                            // provider and the stored Text so that the two stay in agreement.
                            maskedText.Set(string.Empty);
                            SetText(element, string.Empty);
                        }
                    }
                    RefreshText(0, element, maskedText);
                }
            }
        }
        /// <summary>
        /// Reacts only to TextBox targets, and only the first time a provider is needed.
        /// </summary>
        private static void MaskChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is TextBox element)
            {
                var maskedText = GetMaskedTextProvider(element);
                string mask = ((string)e.NewValue)?.ClearSpecialSymbols() ?? string.Empty;

                //Ustawianie maski
                if (maskedText == null)
                {
                    // Any Text set before the mask is loaded now, so the field shows it at once.
                    maskedText = new System.ComponentModel.MaskedTextProvider(mask);
                    d.SetValue(MaskedTextProviderProperty, maskedText);
                    //Wrzuca tekst jakis taki w TextBox
                    var cleanText = GetText(element);
                    if (!string.IsNullOrEmpty(cleanText))
                    {
                        maskedText.Set(cleanText);
                        RefreshText(0, element, maskedText);
                    }

                    // TextChanged attaches the same three hooks, and both paths do so only when
                    // the provider is null, so a TextBox gets one set of hooks.
                    element.PreviewTextInput += OnPreviewTextInput;
                    element.PreviewKeyDown += OnPreviewKeyDown;
                    CommandManager.AddPreviewExecutedHandler(element, Handler);
                }
            }
        }
        /// <summary>
        /// Preview handler for routed commands. Only Cut and Paste are acted on, and every other
        /// command passes through untouched.
        /// </summary>
        private static void Handler(object sender, ExecutedRoutedEventArgs executedRoutedEventArgs)
        {
             if (sender is TextBox element)
            {
                string removedText = "";
                //Wytnij
                if (executedRoutedEventArgs.Command == ApplicationCommands.Cut)
                {
                    if (GetIsEnabled(element))
                    {
                        var provider = GetMaskedTextProvider(element);

                        // A selection is removed from the provider. With no selection, a masked
                        // cut deletes the character left of the caret, and the clipboard then
                        // receives an empty string.
                        if (TreatSelectedText(element, provider, out removedText))
                        {
                            RefreshText(element.SelectionStart, element, provider);
                        }
                        else if (element.SelectionStart != 0 && provider.RemoveAt(element.SelectionStart - 1))
                        {
                            RefreshText(element.SelectionStart - 1, element, provider);
                        }
                    }
                    else
                    {
                        // Unmasked cut removes the selected range from the stored text and keeps
                        // the caret at the start of the cut.
                        string curr = GetText(element);
                        var pos = element.SelectionStart;
                        removedText = curr.Substring(pos, element.SelectionLength);
                        string cutText = curr.Remove(pos, element.SelectionLength).ClearSpecialSymbols();
                        SetText(cutText, cutText, element);
                        element.SelectionStart = pos;
                    }
                    // The clipboard gets the removed text in both modes.
                    Clipboard.SetText(removedText);
                    return;
                }
                //Wklej
                if (executedRoutedEventArgs.Command == ApplicationCommands.Paste)
                {
                    // Marked handled so that the TextBox's own paste never runs on top of this
                    // one.
                    executedRoutedEventArgs.Handled = true;
                    if (GetIsEnabled(element))
                    {
                        var provider = GetMaskedTextProvider(element);

                        bool removed = TreatSelectedText(element, provider, out removedText);

                        // Clipboard text is cleaned before insertion. InsertAt shifts the existing
                        // characters right and fails if they no longer fit the mask.
                        var cutText = Clipboard.GetText()?.ClearSpecialSymbols();

                        // On a rejected or empty paste the selection is still removed, so the
                        // field is redrawn without it.
                        if (!string.IsNullOrEmpty(cutText) && provider.InsertAt(cutText, element.SelectionStart))
                        {
                            // The caret moves past the pasted text. For example, pasting "45" at
                            // SelectionStart 3 leaves the caret at 5.
                            RefreshText(element.SelectionStart + cutText.Length, element, provider);
                            return;
                        }
                        if (removed)
                        {
                            RefreshText(element.SelectionStart, element, provider);
                        }
                    }
                    else
                    {
                        // Unmasked paste replaces the selection with the raw clipboard text. For
                        // example, with "abcd", selection start 1 and length 2, pasting "X" gives
                        // "aXd" and puts the caret at 2.
                        string curr = GetText(element) ?? string.Empty;
                        var pos = element.SelectionStart;
                        string cutText = curr.Remove(pos, element.SelectionLength);

                        string copiedText = Clipboard.GetText();

                        string paste = cutText.Insert(pos, copiedText);

                        SetText(paste, paste, element);
                        element.SelectionStart = pos + copiedText.Length;
                    }
                }
            }
        }
        /// <summary>
        /// TextChanged also builds the provider when none exists and a Mask is set, from that
        /// Mask and with the same input and command hooks.
        /// </summary>
        private static void TextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Fires for any write to the attached Text, including the one made by the private
            // SetText after each edit.
            if (d is TextBox element)
            {
                // The cleaned new value is used only in unmasked mode; masked mode reloads the
                // stored value through GetText instead.
                string newValue = ((string)e.NewValue)?.ClearSpecialSymbols() ?? string.Empty;

                if (GetIsEnabled(element))
                {
                    var maskedText = GetMaskedTextProvider(element);
                    if (maskedText == null)
                    {
                        // Without a usable Mask, masked mode leaves the TextBox as it is and keeps
                        // only the stored value.
                        string mask = GetMask(element)?.ClearSpecialSymbols();
                        if (string.IsNullOrEmpty(mask))
                        {
                            return;
                        }
                        maskedText = new System.ComponentModel.MaskedTextProvider(mask);
                        d.SetValue(MaskedTextProviderProperty, maskedText);
                        element.PreviewTextInput += OnPreviewTextInput;
                        element.PreviewKeyDown += OnPreviewKeyDown;
                        CommandManager.AddPreviewExecutedHandler(element, Handler);
                    }

                    // The provider is refilled from the stored value and redrawn, with the caret
                    // at 0.
                    string cleanText = GetText(element) ?? string.Empty;
                    maskedText.Set(cleanText);
                    RefreshText(0, element, maskedText);
                }
                else
                {
                    SetText(newValue, newValue, element);
                }
            }
        }
        /// <summary>
        /// Handles typed characters in both modes and always marks the event handled, so the
        /// TextBox never inserts them itself.
        /// </summary>
        private static void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (sender is TextBox element)
            {
                string text = e.Text?.ClearSpecialSymbols() ?? string.Empty;

                if (GetIsEnabled(element))
                {
                    var provider = GetMaskedTextProvider(element);

                    TreatSelectedText(element, provider, out var removedText);

                    // The caret is moved forward to the first editable slot, skipping literal
                    // positions of the mask.
                    int position = GetNextCharacterPosition(element.SelectionStart, provider);

                    // With Insert toggled on, the character overwrites the slot; otherwise
                    // InsertAt shifts the following characters right.
                    if (Keyboard.IsKeyToggled(Key.Insert))
                    {
                        if (provider.Replace(text, position))
                        {
                            position++;
                        }
                    }
                    else
                    {
                        if (provider.InsertAt(text, position))
                        {
                            position++;
                        }
                    }

                    // After a successful entry the caret moves one step, then skips literals. For
                    // example, with mask "00-00" and the caret at 1, typing 5 fills slot 1, the
                    // position becomes 2, and FindEditPositionFrom moves it to 3, past the dash. A
                    // rejected character still moves the caret to the next editable slot.
                    position = GetNextCharacterPosition(position, provider);
                    RefreshText(position, element, provider);
                    e.Handled = true;
                }
                else
                {
                    // Unmasked input is inserted at the caret, or appended at the end, and the
                    // caret advances by one.
                    string currentText = GetText(element) ?? string.Empty;
                    var pos = element.SelectionStart;
                    string newText = pos < currentText.Length ? currentText.Insert(pos, text) : currentText + text;
                    SetText(newText, newText, element);
                    element.SelectionStart = pos + 1;
                    e.Handled = true;
                }
            }
        }
        /// <summary>
        /// Handles Space, Backspace and Delete separately for each mode.
        /// </summary>
        private static void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (sender is TextBox element)
            {
                bool isEnabled = GetIsEnabled(element);
                // In masked mode a space goes through the provider like a typed character. On
                // success the caret stays at the insert position rather than after it.
                if (e.Key == Key.Space)
                {
                    if (isEnabled)
                    {
                        var provider = GetMaskedTextProvider(element);

                        bool removed = TreatSelectedText(element, provider, out _);

                        var position = GetNextCharacterPosition(element.SelectionStart, provider);
                        if (provider.InsertAt(" ", position))
                        {
                            RefreshText(position, element, provider);
                        }
                        else if (removed)
                        {
                            RefreshText(element.SelectionStart, element, provider);
                        }
                    
                        e.Handled = true;
                    }
                }

                // Removes the selection or, failing that, the character left of the caret. In
                // masked mode RemoveAt shifts the later characters left and the caret steps back
                // one.
                if (e.Key == Key.Back)
                {
                    if (isEnabled)
                    {
                        var provider = GetMaskedTextProvider(element);

                        if (TreatSelectedText(element, provider, out _))
                        {
                            RefreshText(element.SelectionStart, element, provider);
                        }
                        else if (element.SelectionStart != 0 && provider.RemoveAt(element.SelectionStart - 1))
                        {
                            RefreshText(element.SelectionStart - 1, element, provider);
                        }
                    }
                    else
                    {
                        string curr = GetText(element);

                        if (element.SelectionLength > 0)
                        {
                            var pos = element.SelectionStart;
                            curr = curr.Remove(element.SelectionStart, element.SelectionLength);
                            SetText(curr, curr, element);
                            element.SelectionStart = pos - element.SelectionLength;
                        }
                        else if (element.SelectionStart > 0)
                        {
                            var pos = element.SelectionStart;
                            curr = curr.Remove(element.SelectionStart - 1, 1);
                            SetText(curr, curr, element);
                            element.SelectionStart = pos - 1;
                        }
                    }
                    // Backspace is consumed in both modes, even when nothing was removed.
                    e.Handled = true;
                }

                // Works like Backspace but removes the character at the caret, and the caret keeps
                // its place.
                if (e.Key == Key.Delete)
                {
                    if (isEnabled)
                    {
                        var provider = GetMaskedTextProvider(element);

                        if (TreatSelectedText(element, provider, out _))
                        {
                            RefreshText(element.SelectionStart, element, provider);
                        }
                        else if (provider.RemoveAt(element.SelectionStart))
                        {
                            RefreshText(element.SelectionStart, element, provider);
                        }
                    }
                    else
                    {
                        string curr = GetText(element);

                        if (element.SelectionLength > 0)
                        {
                            var pos = element.SelectionStart;
                            curr = curr.Remove(element.SelectionStart, element.SelectionLength);
                            SetText(curr, curr, element);
                            element.SelectionStart = pos - element.SelectionLength;
                        }
                        else if (curr.Length > element.SelectionStart)
                        {
                            var pos = element.SelectionStart;
                            curr = curr.Remove(element.SelectionStart, 1);
                            SetText(curr, curr, element);
                            element.SelectionStart = pos;
                        }
                    }
                    e.Handled = true;
                }
            }
        }
        /// <summary>
        /// Removes the current selection from the provider. It returns true only when there is a
        /// selection and the provider accepted the removal, and it hands back the removed text for
        /// Cut.
        /// </summary>
        private static bool TreatSelectedText(TextBox element, System.ComponentModel.MaskedTextProvider provider, out string removedText)
        {
            if (element.SelectionLength > 0)
            {
                removedText = provider.ToString(element.SelectionStart, element.SelectionLength);
                // RemoveAt takes an inclusive end. For example, SelectionStart 2 with length 3
                // removes positions 2 to 4.
                return provider.RemoveAt(element.SelectionStart, element.SelectionStart + element.SelectionLength - 1);
            }

            removedText = string.Empty;
            return false;
        }
        /// <summary>
        /// FindEditPositionFrom searches forward and returns -1 when no editable slot lies ahead;
        /// in that case the start is kept. For example, with mask "00-00", a start of 2 gives 3,
        /// and a start of 5 gives 5.
        /// </summary>
        private static int GetNextCharacterPosition(int startPosition, System.ComponentModel.MaskedTextProvider provider)
        {
            int position = provider.FindEditPositionFrom(startPosition, true);
            return position == -1 ? startPosition : position;
        }
        /// <summary>
        /// The display string, with prompts and literals, goes to the TextBox. ToString(false,
        /// false), which omits both, becomes the clean stored value.
        /// </summary>
        private static void RefreshText(int position, TextBox element, System.ComponentModel.MaskedTextProvider provider)
        {
            SetText(provider.ToDisplayString(), provider.ToString(false, false), element);
            element.SelectionStart = position;
        }
        /// <summary>
        /// "text" to tekst wyswietlany w textboxie
        /// "clearText" to tekst czysty, z atrybutu Text
        /// </summary>
        private static void SetText(string text, string clearText, TextBox element)
        {
            // In masked mode, an empty or whitespace clean value blanks the TextBox, so an empty
            // field shows no prompt characters.
            if (GetIsEnabled(element))
            {
                element.Text = string.IsNullOrWhiteSpace(clearText) ? string.Empty : text?.ClearSpecialSymbols() ?? string.Empty;
            }
            else
            {
                element.Text = clearText?.ClearSpecialSymbols() ?? string.Empty;
            }

            // Stores the clean value last, which raises TextChanged whenever the stored value
            // actually changes.
            SetText(element, clearText);
        }
    }
}
