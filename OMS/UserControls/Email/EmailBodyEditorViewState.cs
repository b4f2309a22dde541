using OMS.Shared.Common.Helpers.Email;

namespace OMS.UserControls.Email;

/// <summary>
/// Picks which body view the editor shows. Plain-only wins, a failed rich editor falls back to the
/// preview, and otherwise the preview toggle chooses between preview and rich.
/// </summary>
public static class EmailBodyEditorViewState
{
    public static EmailBodyView ResolveView(bool isPlainOnly, bool editorFailed, bool isPreview)
    {
        if (isPlainOnly)
        {
            return EmailBodyView.Plain;
        }

        if (editorFailed || isPreview)
        {
            return EmailBodyView.Preview;
        }

        return EmailBodyView.Rich;
    }

    /// <summary>
    /// The toggle is shown only when the mode is not forced.
    /// </summary>
    public static bool ShowToggle(bool isPlainOnly, bool editorFailed) => !isPlainOnly && !editorFailed;
}
