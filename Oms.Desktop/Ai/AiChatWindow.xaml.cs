/*
 * Runs a chat window that sends one typed question at a time to OmsHelp, built on a ManagedOllama
 * runtime it owns, and appends each exchange to a transcript. SendClick allows one request at a
 * time through the pending token source, and that source is also what Cancel, Escape and window
 * closing trigger. After an answer, the question's topic may show one button taken from the
 * Actions map. The closed flag stops late async continuations from touching controls once OnClosed
 * has run.
 */
using System.IO;
using System.Net.Http;
using System.Windows;
using System.Windows.Input;

namespace Oms.Desktop.Ai;

public partial class AiChatWindow
{
    private readonly OmsHelp help;
    private readonly ManagedOllama runtime = new();
    /// <summary>
    /// Non-null only while a request is in flight. It blocks a second send and lets CancelClick and
    /// OnClosed cancel that request.
    /// </summary>
    private CancellationTokenSource? pending;
    private bool closed;
    private Action? pendingAction;
    /// <summary>
    /// A null CheckBundle result means no note, so the status line stays empty. Any other result
    /// shows the offline-help message.
    /// </summary>
    private static string OfflineNote => ManagedOllama.CheckBundle() is null
        ? string.Empty
        : "Offline help mode: the AI bundle is not installed, so answers come from the built-in OMS help catalog.";

    /// <summary>Maps a help topic to a desktop action. The caller supplies window navigation.</summary>
    public Dictionary<string, (string Label, Action Go)> Actions { get; init; } = [];

    public AiChatWindow()
    {
        InitializeComponent();
        help = new OmsHelp(runtime);
        // Focus and the status text are set on Loaded, not in the constructor, because the window
        // is not yet shown there.
        Loaded += (_, _) =>
        {
            Question.Focus();
            Status.Text = OfflineNote;
        };
    }

    private async void SendClick(object sender, RoutedEventArgs e)
    {
        var question = Question.Text.Trim();
        if (pending is not null || question.Length == 0)
        {
            return;
        }
        // The three-minute timeout and the Cancel button share this one token, so both arrive
        // below as OperationCanceledException.
        using var request = new CancellationTokenSource(TimeSpan.FromMinutes(3));
        pending = request;
        SendButton.IsEnabled = false;
        ClearButton.IsEnabled = false;
        CancelButton.IsEnabled = true;
        Question.Clear();
        ShowAction(null);
        Append("You", question);
        Status.Text = ManagedOllama.CheckBundle() is null ? "Waiting for local AI…" : "Finding the answer…";
        try
        {
            var answer = await help.AnswerAsync(question, request.Token);
            if (!closed)
            {
                Append("OMS assistant", answer);
                ShowAction(OmsHelp.TopicFor(question));
                Status.Text = OfflineNote;
            }
        }
        catch (OperationCanceledException)
        {
            if (!closed)
            {
                // CancelClick disables CancelButton before cancelling. If the button is still
                // enabled here, the timeout fired rather than the user.
                Status.Text = CancelButton.IsEnabled ? "Local AI timed out. You can try again." : "Request cancelled.";
            }
        }
        catch (InvalidDataException exception)
        {
            if (!closed)
            {
                Status.Text = exception.Message;
            }
        }
        catch (Exception exception) when (exception is IOException or HttpRequestException or System.Text.Json.JsonException or InvalidOperationException or System.ComponentModel.Win32Exception or KeyNotFoundException or UnauthorizedAccessException)
        {
            if (!closed)
            {
                Status.Text = "Local AI could not complete the request. Try again or contact your OMS administrator.";
            }
        }
        catch (Exception)
        {
            if (!closed) Status.Text = "Unexpected local AI error. Please close and reopen the assistant.";
        }
        finally
        {
            // Cleared before the using declaration disposes the source, so no later cancel call
            // reaches a disposed token source.
            pending = null;
            if (!closed)
            {
                SendButton.IsEnabled = true;
                ClearButton.IsEnabled = true;
                CancelButton.IsEnabled = false;
                Question.Focus();
            }
        }
    }

    private void QuestionKeyDown(object sender, KeyEventArgs e)
    {
        // With Alt held, WPF reports Key.System and puts the real key in SystemKey, so Alt+Enter
        // is only seen through SystemKey.
        if ((e.Key == Key.System ? e.SystemKey : e.Key) != Key.Enter)
        {
            return;
        }
        // Handled for every Enter, so the TextBox never inserts its own line break.
        e.Handled = true;
        if ((Keyboard.Modifiers & (ModifierKeys.Shift | ModifierKeys.Alt)) != 0)
        {
            // Shift+Enter or Alt+Enter replaces the selection with a newline, then moves the caret
            // past it. For example, a caret at 5 with CRLF ends at 7.
            var caret = Question.SelectionStart;
            Question.SelectedText = Environment.NewLine;
            Question.CaretIndex = caret + Environment.NewLine.Length;
        }
        else if (SendButton.IsEnabled)
        {
            SendClick(SendButton, new RoutedEventArgs());
        }
    }

    private void WindowKeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Escape && CancelButton.IsEnabled)
        {
            e.Handled = true;
            CancelClick(CancelButton, new RoutedEventArgs());
        }
    }

    private void ShowAction(string? topic)
    {
        if (topic is not null && Actions.TryGetValue(topic, out var action))
        {
            pendingAction = action.Go;
            ActionButton.Content = action.Label;
            ActionButton.Visibility = Visibility.Visible;
            return;
        }
        pendingAction = null;
        ActionButton.Visibility = Visibility.Collapsed;
    }

    private void ActionClick(object sender, RoutedEventArgs e)
    {
        // The action is copied first because ShowAction(null) clears pendingAction before the
        // action runs.
        var action = pendingAction;
        ShowAction(null);
        action?.Invoke();
    }

    private void Append(string speaker, string message)
    {
        // The whole transcript is dropped once it passes 24,000 characters, so a 24,100-character
        // transcript restarts with only this entry.
        if (Transcript.Text.Length > 24_000) Transcript.Clear();
        Transcript.AppendText($"{speaker}{Environment.NewLine}{message}{Environment.NewLine}{Environment.NewLine}");
        Transcript.ScrollToEnd();
    }

    private void CancelClick(object sender, RoutedEventArgs e)
    {
        CancelButton.IsEnabled = false;
        pending?.Cancel();
    }

    private void ClearClick(object sender, RoutedEventArgs e)
    {
        Transcript.Clear();
        Question.Clear();
        ShowAction(null);
        Status.Text = OfflineNote;
        Question.Focus();
    }

    protected override void OnClosed(EventArgs e)
    {
        // Set before cancelling, so the awaiting SendClick sees closed and skips every control
        // update.
        closed = true;
        pending?.Cancel();
        runtime.Dispose();
        base.OnClosed(e);
    }
}
