/*
 * Chooses between undoing a consignment (0) and deleting it (1).
 */
namespace OMS.Shared.Common.Enums.Invoice;

public enum DeleteConsignmentMode
{
	UndoConsignment = 0,
	DeleteConsignment = 1,

}
