/*
 * Id and optional date record with an added boolean flag.
 */
namespace OMS.Models.Shared.Base
{
    public class IdDateBooleanModel : IdDateDto
    {
        public bool Boolean { get; set; }
    }
}
