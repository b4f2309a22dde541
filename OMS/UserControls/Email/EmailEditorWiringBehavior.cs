/*
 * Attached behavior set on an EmailBodyEditor through Shortcuts: it routes tokens picked in an
 * EmailShortcutControl into that editor and gives the editor's FlushAsync to the view-model as its
 * EditorFlush delegate. The shortcut control remembers its editor through the private TargetEditor
 * attached property, so one static TokenSelected handler serves every pair. Loaded, Unloaded and
 * DataContextChanged keep EditorFlush in step with the editor's lifetime and data context,
 * clearing it when the editor leaves or the view-model changes.
 */
using OMS.Controls.EmailShortcut;
using System.Windows;
using OMS.Utils;

namespace OMS.UserControls.Email;

/// <summary>
/// Wires an <see cref="EmailBodyEditor"/> to an <see cref="EmailShortcutControl"/> for token
/// insertion and hooks Save-time flush from the editor view-model interface.
/// </summary>
public static class EmailEditorWiringBehavior
{
    public static readonly DependencyProperty ShortcutsProperty =
        DependencyProperty.RegisterAttached("Shortcuts", typeof(EmailShortcutControl), typeof(EmailEditorWiringBehavior),
            new PropertyMetadata(null, OnShortcutsChanged));

    public static EmailShortcutControl GetShortcuts(DependencyObject obj) => (EmailShortcutControl)obj.GetValue(ShortcutsProperty);

    public static void SetShortcuts(DependencyObject obj, EmailShortcutControl value) => obj.SetValue(ShortcutsProperty, value);

    /// <summary>
    /// Stored on the shortcut control, not on the editor, so OnTokenSelected can find the editor
    /// from the event sender alone.
    /// </summary>
    private static readonly DependencyProperty TargetEditorProperty =
        DependencyProperty.RegisterAttached(
            "TargetEditor",
            typeof(EmailBodyEditor),
            typeof(EmailEditorWiringBehavior),
            new PropertyMetadata(null));

    /// <summary>
    /// Same 600 ms wait EmailBodyEditor uses as its own default flush timeout.
    /// </summary>
    private const int DefaultFlushTimeoutMs = 600;

    private static void OnShortcutsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // Only an EmailBodyEditor gets wired; on any other element the value is stored but hooks
        // nothing.
        if (d is not EmailBodyEditor editor) return;

        // Replacing the control first undoes every hook from the old one, including clearing the
        // view-model's flush delegate.
        if (e.OldValue is EmailShortcutControl oldControl)
        {
            oldControl.TokenSelected -= OnTokenSelected;
            oldControl.SetValue(TargetEditorProperty, null);
            editor.Loaded -= OnEditorLoaded;
            editor.Unloaded -= OnEditorUnloaded;
            editor.DataContextChanged -= OnEditorDataContextChanged;
            UnwireFlush(editor);
        }

        if (e.NewValue is EmailShortcutControl newControl)
        {
            newControl.SetValue(TargetEditorProperty, editor);
            // Each removal before an add keeps a single subscription if the same control or editor
            // is wired again.
            newControl.TokenSelected -= OnTokenSelected;
            newControl.TokenSelected += OnTokenSelected;

            editor.Loaded -= OnEditorLoaded;
            editor.Loaded += OnEditorLoaded;
            editor.Unloaded -= OnEditorUnloaded;
            editor.Unloaded += OnEditorUnloaded;
            editor.DataContextChanged -= OnEditorDataContextChanged;
            editor.DataContextChanged += OnEditorDataContextChanged;
            // An editor that is already loaded will not raise Loaded for this wiring, so the flush
            // is hooked now.
            if (editor.IsLoaded)
            {
                WireFlush(editor);
            }
        }
    }

    private static void OnTokenSelected(object sender, string token)
    {
        if (sender is DependencyObject dependencyObject &&
            dependencyObject.GetValue(TargetEditorProperty) is EmailBodyEditor editor)
        {
            editor.InsertToken(token);
        }
    }

    private static void OnEditorLoaded(object sender, RoutedEventArgs e) => WireFlush(sender as EmailBodyEditor);

    private static void OnEditorUnloaded(object sender, RoutedEventArgs e) => UnwireFlush(sender as EmailBodyEditor);

    private static void OnEditorDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        // The old view-model loses its delegate so it no longer flushes an editor it is not bound
        // to.
        if (e.OldValue is IHasEditorFlush oldVm)
        {
            oldVm.EditorFlush = null;
        }

        if (sender is EmailBodyEditor editor && e.NewValue is IHasEditorFlush newVm)
        {
            // The lambda captures this editor, so each view-model flushes the editor it is bound
            // to.
            newVm.EditorFlush = () => editor.FlushAsync(DefaultFlushTimeoutMs);
        }
    }

    private static void WireFlush(EmailBodyEditor editor)
    {
        // A null editor, or a data context without IHasEditorFlush, leaves everything unchanged.
        if (editor?.DataContext is IHasEditorFlush vm)
        {
            vm.EditorFlush = () => editor.FlushAsync(DefaultFlushTimeoutMs);
        }
    }

    private static void UnwireFlush(EmailBodyEditor editor)
    {
        if (editor?.DataContext is IHasEditorFlush vm)
        {
            vm.EditorFlush = null;
        }
    }
}
