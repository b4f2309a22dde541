/*
 * Carries a label download's outcome, with counts, document IDs and failed sub-order groups, plus
 * an exception type holding a CanSplit flag.
 */
namespace Oms.Desktop;

public sealed record MeeshoLabelFailure(IReadOnlyList<string> SuborderIds, string Message);

public sealed record MeeshoDownloadResult(
    int Total, int Loaded, int Selected, int Pages,
    IReadOnlyList<string> DocumentIds, int Downloaded,
    IReadOnlyList<MeeshoLabelFailure> Failures)
{
    /// <summary>
    /// Counts failed sub-orders, not failure entries: failures listing 3 and 2 IDs give 5, and the
    /// summary shows the retry part only when this exceeds zero.
    /// </summary>
    public int Failed => Failures.Sum(f => f.SuborderIds.Count);
    public string Summary => $"{Downloaded} / {Selected} suborders downloaded • "
                             + $"{Pages} PDF pages / {DocumentIds.Count} files"
                             + (Failed > 0 ? $" • {Failed} need label retry" : "");
}

internal sealed class LabelDownloadException(string message, bool canSplit = false)
    : InvalidOperationException(message)
{
    internal bool CanSplit { get; } = canSplit;
}
