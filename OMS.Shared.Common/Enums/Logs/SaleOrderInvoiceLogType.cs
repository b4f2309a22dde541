/*
 * Sale order invoice log events, explicitly numbered 0 to 6.
 */
namespace OMS.Shared.Common.Enums.Logs;

public enum SaleOrderInvoiceLogType
{
	ProformaCreated = 0,
	CreatedAfterShipment = 1,
	CreatedDirectlyKeepShip = 2,
	CreateDirectlyDeleteShip = 3,
	Deleted = 4,
	Approved = 5,
	CreatedAfterInTransit = 6,
}
