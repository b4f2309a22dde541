/*
 * Writes an edited description text into the matching entry of a description list, marks that
 * entry changed, then runs an optional follow-up command.
 */
namespace OMS.Controls.NoteOrder;

using System.Linq;
using OMS.Domain.Models;
using OMS.View.Core.Extensions;

public sealed class EditDescriptionCommand : CommandExtension<EditDescriptionCommand>
{
    public override void Execute(object parameter)
    {
        if (parameter is not EditDescriptionModel editDescriptionModel || editDescriptionModel.Descriptions == null)
        {
            return;
        }

        // Entries are matched by InternalId; when none matches, nothing is changed and the
        // follow-up command is not run.
        var model = editDescriptionModel.Descriptions.FirstOrDefault(x => x.InternalId == editDescriptionModel.InternalId);
        if (model == null)
        {
            return;
        }

        model.Text = editDescriptionModel.NewDescription;
        model.Changed = true;

        var postSaveCommand = editDescriptionModel.PostSaveCommand;
        if (postSaveCommand != null && postSaveCommand.CanExecute(null))
        {
            editDescriptionModel.PostSaveCommand.Execute(null);
        }
    }
}
