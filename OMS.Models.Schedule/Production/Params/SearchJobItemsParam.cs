/*
 * Extends IdsModel with a production bucket to search job items in.
 */
using OMS.Models.Schedule.Production.Enums;
using OMS.Models.Shared.Base;
using Newtonsoft.Json;

namespace OMS.Models.Schedule.Production.Params
{
    public class SearchJobItemsParam : IdsModel
    {
        public ProductionBucket Bucket { get; set; }
    }
}
