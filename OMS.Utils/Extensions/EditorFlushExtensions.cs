/*
 * Awaits an object's EditorFlush delegate when present; a null object or delegate does nothing,
 * and any exception is swallowed.
 */
using System.Threading.Tasks;

namespace OMS.Utils.Extensions;

public static class EditorFlushExtensions
{
    public static async Task TryFlushAsync(this IHasEditorFlush? self)
    {
        var flush = self?.EditorFlush;
        if (flush == null) return;

        try
        {
            await flush();
        }
        catch
        {
            // ignored — best-effort flush.
        }
    }
}
