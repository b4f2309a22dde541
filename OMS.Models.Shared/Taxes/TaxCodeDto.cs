/*
 * Read model for a tax code that implements the list-item and tax-code model interfaces and
 * carries both the linked tax item id and its nested TaxItemDto.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Helpers.Interfaces;
using OMS.Shared.Common.Models;

namespace OMS.Models.Shared.Taxes;

public class TaxCodeDto : BaseDto, IBaseListItemModel, ITaxCodeModel
{
    public string Code { get; set; }
    public string Description { get; set; }
    public TaxCodeType Type { get; set; }
    public bool IsInactive { get; set; }

    public long? TaxItemId {get; set; }
    public TaxItemDto TaxItem {get; set; }

    /// <summary>
    /// Returns Code as is, so an unset code converts to null.
    /// </summary>
    public override string ToString()
    {
        return Code;
    }
}
