/*
 * Batch of TaxItemExcelDto rows sent together under one ActionIdentifier Guid.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Taxes;

public class BulkCreateTaxItemsDto
{
    public IList<TaxItemExcelDto> TaxItems { get; set; }

    public Guid ActionIdentifier { get; set; }
}
