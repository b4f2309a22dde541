/*
 * Name entry that carries one extra boolean value.
 */
namespace OMS.Models.Shared.Base
{
    public class IdNameBooleanModel: NameDto
    {
        public bool BooleanValue { get; set; }
    }
}
