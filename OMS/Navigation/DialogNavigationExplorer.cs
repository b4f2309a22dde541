/*
 * Shows NoteOrderQuickEditDialog inside a DialogControl titled "Order Note" and awaits the string
 * result it hands back.
 */
using OMS.UserControls;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Navigation;
using System.Threading.Tasks;

namespace OMS.Navigation;

public class DialogNavigationExplorer : IDialogNavigationExplorer
{
	public async Task<string> ShowEditNoteDialog()
	{
		DialogControl<string> c = new(typeof(NoteOrderQuickEditDialog));
		return await c.ShowDialog<object>(null, "Order Note");
	}
}
