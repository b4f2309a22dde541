/*
 * Hosts one email body that can appear as a rich HTML editor, a preview area or a plain text box,
 * with at most one of them visible at a time. EmailBodyEditorViewState picks the surface from
 * three inputs: the IsPlainOnly property, whether the rich editor reported a load failure, and the
 * preview toggle. Every one of those inputs ends in UpdateViewState, which also hides the toggle
 * when ShowToggle rules it out. InsertToken and FlushAsync act on whichever surface is currently
 * visible.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using OMS.Shared.Common.Helpers.Email;

namespace OMS.UserControls.Email;

public partial class EmailBodyEditor : UserControl
{
    /// <summary>
    /// Milliseconds FlushAsync gives the rich editor to push its pending content when the caller
    /// passes no timeout.
    /// </summary>
    private const int DefaultFlushTimeoutMs = 600;

    /// <summary>
    /// Preview choice and load-failure state live in fields because they come from the toggle and
    /// the rich editor, not from bindable properties.
    /// </summary>
    private bool _isPreview;
    private bool _editorFailed;

    public EmailBodyEditor()
    {
        InitializeComponent();
        // Load-failure tracking is attached on Loaded and detached on Unloaded, so it follows the
        // control in and out of the visual tree.
        Loaded += OnLoaded;
        Unloaded += OnUnloaded;
    }

    public static readonly DependencyProperty HtmlProperty =
        DependencyProperty.Register(nameof(Html), typeof(string), typeof(EmailBodyEditor),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

    public static readonly DependencyProperty IsPlainOnlyProperty =
        DependencyProperty.Register(nameof(IsPlainOnly), typeof(bool), typeof(EmailBodyEditor),
            new PropertyMetadata(false, OnStateAffectingChanged));

    public static readonly DependencyProperty EditorUrlProperty =
        DependencyProperty.Register(nameof(EditorUrl), typeof(string), typeof(EmailBodyEditor), new PropertyMetadata(null));

    public string Html
    {
        get => (string)GetValue(HtmlProperty);
        set => SetValue(HtmlProperty, value);
    }

    public bool IsPlainOnly
    {
        get => (bool)GetValue(IsPlainOnlyProperty);
        set => SetValue(IsPlainOnlyProperty, value);
    }

    public string EditorUrl
    {
        get => (string)GetValue(EditorUrlProperty);
        set => SetValue(EditorUrlProperty, value);
    }

    /// <summary>Inserts a shortcut token into the active editing surface (rich editor or plain box).</summary>
    public void InsertToken(string token)
    {
        // Tokens go to the visible surface; in preview neither branch matches and the call does
        // nothing.
        if (RichEditor.Visibility == Visibility.Visible)
        {
            RichEditor.InsertToken(token);
        }
        else if (PlainBox.Visibility == Visibility.Visible)
        {
            var i = PlainBox.CaretIndex;
            // Collapsing the selection to the caret makes the next assignment insert rather than
            // overwrite; with the caret at 5 and token "{Name}", the text goes in at 5 and the
            // caret ends at 11, while a null token inserts nothing and leaves it at 5.
            PlainBox.Select(i, 0);
            PlainBox.SelectedText = token ?? string.Empty;
            PlainBox.CaretIndex = i + (token?.Length ?? 0);
        }
    }

    /// <summary>Flushes the rich editor's pending content before persisting (rich mode only).</summary>
    public Task FlushAsync(int timeoutMs = DefaultFlushTimeoutMs) =>
        RichEditor.Visibility == Visibility.Visible ? RichEditor.FlushAsync(timeoutMs) : Task.CompletedTask;

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        // Watch the editor's load failure so we degrade to plain and hide the toggle.
        var dpd = DependencyPropertyDescriptor.FromProperty(HtmlEmailEditorView.LoadFailedProperty, typeof(HtmlEmailEditorView));
        // Removing before adding keeps a single subscription when Loaded fires more than once.
        dpd?.RemoveValueChanged(RichEditor, OnEditorFailedChanged);
        dpd?.AddValueChanged(RichEditor, OnEditorFailedChanged);
        UpdateViewState();
    }

    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
        // The descriptor keeps a reference to the handler, so without this detach it would hold
        // the control alive.
        DependencyPropertyDescriptor
            .FromProperty(HtmlEmailEditorView.LoadFailedProperty, typeof(HtmlEmailEditorView))?
            .RemoveValueChanged(RichEditor, OnEditorFailedChanged);
    }

    private void OnEditorFailedChanged(object sender, EventArgs e)
    {
        _editorFailed = RichEditor.LoadFailed;

        // When the editor recovers, preview is reset and the toggle unchecked so the control
        // starts again out of preview mode.
        if (!_editorFailed)
        {
            _isPreview = false;
            PreviewToggle.IsChecked = false;
        }
        UpdateViewState();
    }

    private void OnToggleChanged(object sender, RoutedEventArgs e)
    {
        _isPreview = PreviewToggle.IsChecked == true;
        UpdateViewState();
    }

    private static void OnStateAffectingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) =>
        ((EmailBodyEditor)d).UpdateViewState();

    private void UpdateViewState()
    {
        var view = EmailBodyEditorViewState.ResolveView(IsPlainOnly, _editorFailed, _isPreview);
        RichEditor.Visibility = view == EmailBodyView.Rich ? Visibility.Visible : Visibility.Collapsed;
        PreviewBorder.Visibility = view == EmailBodyView.Preview ? Visibility.Visible : Visibility.Collapsed;
        PlainBox.Visibility = view == EmailBodyView.Plain ? Visibility.Visible : Visibility.Collapsed;
        PreviewToggle.Visibility =
            EmailBodyEditorViewState.ShowToggle(IsPlainOnly, _editorFailed) ? Visibility.Visible : Visibility.Collapsed;
    }
}
