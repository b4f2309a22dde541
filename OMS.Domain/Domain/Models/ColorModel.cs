/*
 * Names a color with its hex string. ToString renders Name "Red" and ColorHex "#FF0000" as "Red:
 * #FF0000".
 */
namespace OMS.Domain.Models
{
    public class ColorModel
    {
        public string Name { get; set; }
        public string ColorHex { get; set; }

        public override string ToString()
        {
            return $"{Name}: {ColorHex}";
        }
    }
}
