/*
 * Bulk serial scan owner: a uniqueness check per serial and command refresh.
 */
namespace OMS.ViewModels.Item.ScanLogHistory;

public interface IBulkScanSerialNumbers
{
    #region SyncMethods

    bool Unique(string serialNumber);

    void RaiseCanExecuteChanged();

    #endregion
}
