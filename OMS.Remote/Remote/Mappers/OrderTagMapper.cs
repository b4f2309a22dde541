/*
 * Copies order tags between the shared tag model and the transport DTO in both directions, moving
 * the id, index, text and not-for-save flag.
 */
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Tags;

namespace OMS.Remote.Mappers;

public class OrderTagMapper
{
	public TagModel Map(OrderTagDto dto)
	{
		return new TagModel
		{
			Id = dto.Id,
			Index = dto.Index,
			Text = dto.Text,
			NotForSave = dto.NotForSave,
		};
	}

	public OrderTagDto Map(TagModel model)
	{
		return new OrderTagDto
		{
			Id = model.Id,
			Index = model.Index,
			Text = model.Text,
			NotForSave = model.NotForSave,
		};
	}
}
