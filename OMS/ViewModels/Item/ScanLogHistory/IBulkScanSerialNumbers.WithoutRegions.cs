/*
 * Checks whether a scanned serial number is unique and refreshes command state.
 */
namespace OMS.ViewModels.Item.ScanLogHistory
{
    public interface IBulkScanSerialNumbers
    {
        bool Unique(string serialNumber);
        void RaiseCanExecuteChanged();
    }
}
