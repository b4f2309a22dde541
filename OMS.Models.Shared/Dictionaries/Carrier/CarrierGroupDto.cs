/*
 * A named group of carriers with an optional primary carrier, an ordering index, auto-tagging to a
 * document tag, flags and an alternate sales rep mode. Members appear both as full CarrierDto
 * objects and as bare ids. Both lists start empty, and nothing here keeps them in step.
 */
using System;
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;

namespace OMS.Models.Shared.Dictionaries.Carrier
{
    public class CarrierGroupDto : BaseUidDto, IBaseUListItemModel, IUIdModel
    {
        public string Name { get; set; }
        public long? PrimaryCarrierId { get; set; }
        public string PrimaryCarrierName { get; set; }
        public bool IsPrimaryGroup { get; set; }
        public int Index { get; set; }
        public bool AutoTagEnabled { get; set; }
        public long? DocumentTagId { get; set; }
        public string DocumentTagName { get; set; }
        public bool IsInactive { get; set; }
        public CarrierGroupAlternateSalesRepMode AlternateSalesRepMode { get; set; }
        public bool IncludeItemsWithoutSplitCarrier { get; set; }
        public IList<CarrierDto> Carriers { get; set; } = new List<CarrierDto>();
        public IList<long> CarrierIds { get; set; } = new List<long>();
    }
}
