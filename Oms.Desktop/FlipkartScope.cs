/*
 * Two scopes: only the selected batch, or everything still pending.
 */
namespace Oms.Desktop;

internal enum FlipkartScope { SelectedBatch, AllPending }
