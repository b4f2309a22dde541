/*
 * Names of price levels A, B, C and custom, and lookups of a level's name and code by
 * PriceLevelType; Initialize is asynchronous.
 */
using System.Threading.Tasks;
using OMS.Shared.Common.Enums;

namespace OMS.ViewModels.Core.Managers
{
    public interface IPriceLevelsProvider
    {
        string NameA { get; }
        string NameB { get; }
        string NameC { get; }
        string NameCustom { get; }

        /// <summary>
        /// Initialize PriceLevel Service For company Instance
        /// </summary>
        Task Initialize();

        string GetName(PriceLevelType priceLevelType);
        string GetCode(PriceLevelType priceLevelType);
    }
}
