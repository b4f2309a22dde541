/*
 * Adds a single voucher order flag to its IdEntityTypeDto base.
 */
using OMS.Shared.Common.Models;

namespace OMS.Models.Shared.Vouchers;

public class IsVoucherOrderDto: IdEntityTypeDto
{
    public bool IsVoucherOrder { get; set; }
}
