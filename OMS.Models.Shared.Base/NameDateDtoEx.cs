/*
 * Dated name entry that also carries a typed model payload.
 */
namespace OMS.Models.Shared.Base
{
    public class NameDateDtoEx<TModel>: NameDateDto
    {
        public TModel Model { get; set; }
    }
}
