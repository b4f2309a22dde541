/*
 * Settings for a freight packing kind: name, prefix, optional type and level, PDF print layout and
 * a dimensions string, on the BaseUidDto base with IBaseUListItemModel declared.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.FreightPacking;
using OMS.Shared.Common.Models;

namespace OMS.Models.Shared.Dictionaries.FreightPacking
{
    public class FreightPackingSettingDto : BaseUidDto, IBaseUListItemModel
    {
        public string Name { get; set; }

        public string Prefix { get; set; }
        
        public FreightPackingType? Type { get; set; }

        public int? Level { get; set; }
        
        public FreightPackingLabelPrintType? PrintPdfLayout { get; set; }

        public string Dimensions { get; set; }
    }
}
