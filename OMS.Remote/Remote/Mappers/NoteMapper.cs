/*
 * Translates note data between shapes: transport DTOs become short display models with a formatted
 * creation time, and domain notes become shared note models.
 */
using OMS.Domain.Models.Note;
using OMS.Models.Shared.Notes;
using System.Globalization;

namespace OMS.Remote.Mappers;

public class NoteMapper
{
    public NoteShortModel Map(NoteDto contract)
    {
        return new NoteShortModel
        {
            Id = contract.Id,
            Text = contract.Text,
            Default = contract.Default,
            FullName = contract.Name,
            CreateDate = contract.CreatedDate.ToString("MM/dd/yyyy, hh:mm tt", CultureInfo.InvariantCulture)
        };
    }

    public OMS.Models.Shared.Notes.NoteModel Map(OMS.Domain.Models.Note.NoteModel model)
    {
        return new OMS.Models.Shared.Notes.NoteModel
        {
            Id = model.Id,
            Text = model.Text,
            Default = model.Default,
            EntityId = model.EntityId,
            UserId = model.UserId!.Value,
            EntityType = model.EntityType,
            CreateDate = model.CreateDate,

        };
    }
}
