namespace OMS.Shared.Common.Enums.Invoice;

public enum DeleteConsignmentMode
{
	/// <summary>
	/// Undo and Delete are separate values, so the caller must state which of the two it wants.
	/// </summary>
	UndoConsignment = 0,
	DeleteConsignment = 1,

	// Read by the code, not declared in the first commit: values continue after the highest.
	DeleteConsignments = 2,
	UndoConsignments = 3,
}
