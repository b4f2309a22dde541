/*
 * Holds a reason, the offered actions as integer-keyed names, and the selected pair, which
 * defaults to key 0 and a null name.
 */
using System.Collections.Generic;

namespace OMS.Domain.Models.ActionsManager.AssemblyOrder;

public class AssemblyOrderActionsManagerModel
{
	public string Reason { get; set; }

	public List<KeyValuePair<int, string>> Actions { get; set; }

	public KeyValuePair<int, string> SelectedAction { get; set; }
}
