/*
 * Lists price levels and price sources. The letters A to Z fill 0 to 26, with Custom at 3, and the
 * named sources run from None at 53 up to List at 86 with gaps. Each letter level and Custom
 * carries both a Name and a Description, but among the later members only PriceLevel has a Name.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums
{
    /// <summary>
    /// Custom sits at 3 between C and D, so numeric order is not alphabetical order; each level's
    /// number is fixed explicitly.
    /// </summary>
    public enum PriceLevelType
    {
        /// <summary>
        /// Name holds the short letter and Description the longer label, so both must change
        /// together when adding a level.
        /// </summary>
        [Name("A")]
        [Description("Price Level A")]
        PriceLevelA = 0,
        [Name("B")]
        [Description("Price Level B")]
        PriceLevelB = 1,
        [Name("C")]
        [Description("Price Level C")]
        PriceLevelC = 2,
        /// <summary>
        /// Custom takes 3, so every letter from D on is pushed up by one: A to C are 0 to 2, while
        /// D is 4.
        /// </summary>
        [Name("Custom")]
        [Description("Custom Price")]
        PriceLevelCustom = 3,
        /// <summary>
        /// From D on, each number equals the letter's position in the alphabet; for example, M is
        /// the 13th letter and its value is 13.
        /// </summary>
        [Name("D")]
        [Description("Price Level D")]
        PriceLevelD = 4,
        [Name("E")]
        [Description("Price Level E")]
        PriceLevelE = 5,
        [Name("F")]
        [Description("Price Level F")]
        PriceLevelF = 6,
        [Name("G")]
        [Description("Price Level G")]
        PriceLevelG = 7,
        [Name("H")]
        [Description("Price Level H")]
        PriceLevelH = 8,
        [Name("I")]
        [Description("Price Level I")]
        PriceLevelI = 9,
        [Name("J")]
        [Description("Price Level J")]
        PriceLevelJ = 10,
        [Name("K")]
        [Description("Price Level K")]
        PriceLevelK = 11,
        [Name("L")]
        [Description("Price Level L")]
        PriceLevelL = 12,
        [Name("M")]
        [Description("Price Level M")]
        PriceLevelM = 13,
        [Name("N")]
        [Description("Price Level N")]
        PriceLevelN = 14,
        [Name("O")]
        [Description("Price Level O")]
        PriceLevelO = 15,
        [Name("P")]
        [Description("Price Level P")]
        PriceLevelP = 16,
        [Name("Q")]
        [Description("Price Level Q")]
        PriceLevelQ = 17,
        [Name("R")]
        [Description("Price Level R")]
        PriceLevelR = 18,
        [Name("S")]
        [Description("Price Level S")]
        PriceLevelS = 19,
        [Name("T")]
        [Description("Price Level T")]
        PriceLevelT = 20,
        [Name("U")]
        [Description("Price Level U")]
        PriceLevelU = 21,
        [Name("V")]
        [Description("Price Level V")]
        PriceLevelV = 22,
        [Name("W")]
        [Description("Price Level W")]
        PriceLevelW = 23,
        [Name("X")]
        [Description("Price Level X")]
        PriceLevelX = 24,
        [Name("Y")]
        [Description("Price Level Y")]
        PriceLevelY = 25,        
        /// <summary>
        /// Z at 26 closes the letter block, and 27 to 52 belong to no member.
        /// </summary>
        [Name("Z")]
        [Description("Price Level Z")]
        PriceLevelZ = 26,

        /// <summary>
        /// None is 53 rather than zero, so default(PriceLevelType) is PriceLevelA, not None.
        /// </summary>
        [Description("None")]
        None = 53,
        /// <summary>
        /// PriceLevel is the only member in this group with a Name attribute, so a Name lookup on
        /// any of the others finds nothing.
        /// </summary>
        [Name("Price Level")]
        [Description("Price Level")]
        PriceLevel = 54,
        [Description("Average Cost")]
        AverageCost = 55,
        /// <summary>
        /// The numbers skip 56 and 57 here, and later skip 66, 68 to 75, 81 to 83 and 85; casting
        /// any of those gives a value with no member.
        /// </summary>
        [Description("Duty")]
        Duty = 58,
        [Description("First")]
        First = 59,
        [Description("Fixed")]
        Fixed = 60,
        [Description("Freight")]
        Freight = 61,
        [Description("Host")]
        Host = 62,
        [Description("Landed")]
        Landed = 63,
        [Description("Last Cost")]
        LastCost = 64,
        [Description("List Cost")]
        ListCost = 65,
        [Description("Novelty")]
        Novelty = 67,
        [Description("Retail")]
        Retail = 76,
        [Description("Web")]
        Web = 77,
        [Description("Wholesale")]
        Wholesale = 78,
        [Description("Cost")]
        Cost = 79,
        [Description("Customer")]
        Customer = 80,
        [Description("Pending")]
        Pending = 84,
        /// <summary>
        /// List at 86 is the highest value in the enum.
        /// </summary>
        [Description("List")]
        List = 86,
    }
}
