/*
 * Converts order notes between domain models and transport DTOs. The first two overloads mirror
 * each other field for field, so a note can go to a DTO and back with its flags intact; the third
 * builds a model from a DTO for a given business object type and also takes the creation details.
 */
using OMS.Domain.Models.Note;
using OMS.Models.Shared.Notes;
using OMS.Shared.Common.Enums;

namespace OMS.Remote.Mappers;

public class OrderNoteMapper
{
	public OrderNoteDto Map(OrderNoteModel model)
	{
		return new OrderNoteDto
		{
			Text = model.Text,
			Id = model.Id,
			NoteReferenceType = model.NoteReferenceType,
			Internal = model.Internal,
			NeedAddToVendor = model.NeedAddToVendor,
			ToCustomer = model.ToCustomer,
			ToVendor = model.ToVendor,
            DoNotCopy = model.DoNotCopy,
            QuestionToCustomer = model.QuestionToCustomer,
        };
	}

	public OrderNoteModel Map(OrderNoteDto dto)
	{
		return new OrderNoteModel
		{
			Text = dto.Text,
			Id = dto.Id,
			NoteReferenceType = dto.NoteReferenceType,
			Internal = dto.Internal,
			NeedAddToVendor = dto.NeedAddToVendor,
			ToCustomer = dto.ToCustomer,
			ToVendor = dto.ToVendor,
            DoNotCopy = dto.DoNotCopy,
            QuestionToCustomer = dto.QuestionToCustomer,
        };
	}

    /// <summary>
    /// The entity type comes from the caller rather than the DTO, and creation date and author name
    /// are copied only in this overload.
    /// </summary>
    public OrderNoteModel Map(OrderNoteDto dto, BusinessObjectType businessObjectType)
    {
        return new OrderNoteModel
        {
            Id = dto.Id,
            ToVendor = dto.ToVendor,
            ToCustomer = dto.ToCustomer,
            Text = dto.Text,
            Internal = dto.Internal,
            EntityType = businessObjectType,
            NoteReferenceType = dto.NoteReferenceType,
            CreateDate = dto.CreatedDate,
            CreatedByName = dto.CreatedByName,
            DoNotCopy = dto.DoNotCopy,
            QuestionToCustomer = dto.QuestionToCustomer,
        };
    }
}
