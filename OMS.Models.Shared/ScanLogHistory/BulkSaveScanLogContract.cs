/*
 * Request body that carries a batch of scan log save contracts together.
 */
namespace OMS.Models.Shared.ScanLogHistory;

public class BulkSaveScanLogContract
{
	public IList<SaveScanLogContract> Logs { get; set; }

}
