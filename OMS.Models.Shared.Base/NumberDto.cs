/*
 * Id-bearing record identified by a Number string, which ToString returns.
 */
namespace OMS.Models.Shared.Base
{
    public class NumberDto: BaseDto
    {
        public string Number { get; set; }
        public override string ToString()
        {
            return Number;
        }
    }
}
