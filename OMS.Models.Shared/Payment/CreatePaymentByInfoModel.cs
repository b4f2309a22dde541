/*
 * Wraps a list of PaymentInfo rows from the Excel models, used to create payments.
 */
using OMS.Models.Shared.ExcelModels;
using System.Collections.Generic;

namespace OMS.Models.Shared.Payment;

public class CreatePaymentByInfoModel
{
    public IList<PaymentInfo> Info { get; set; }
}
