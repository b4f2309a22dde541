/*
 * Builds the SavePayOutModel that CashRegisterService.SavePayout posts, passing the check details
 * through PaymentMapper.
 */
using OMS.CashRegister.Domain.Models;
using OMS.Models.Shared.CashRegister;
using System;
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Remote.Mappers;

namespace OMS.CashRegister.Mappers
{
    public class CashRegisterMapper
    {
        private readonly PaymentMapper _paymentMapper;

        public CashRegisterMapper(PaymentMapper paymentMapper)
        {
            _paymentMapper = paymentMapper;
        }

        /// <summary>
        /// Requires ChartOfAccount, CashRegister and Customer to be set, and the first two to hold
        /// Ids, or it throws. A null Amount becomes 0, so a blank amount is posted as zero.
        /// </summary>
        public SavePayOutModel MapPayOut(PayOutModel model)
        {
            return new SavePayOutModel
            {
                Amount = model.Amount.GetValueOrDefault(),
                Reason = model.Reason,
                TargetAccountId = model.ChartOfAccount.Id.Value,
                CashRegisterId = model.CashRegister.Id.Value,
                CustomerId = model.Customer.Id,
                CustomerType = model.Customer.Type,
                CheckDto = _paymentMapper.MapCheckDto(model.CheckModel)
            };
        }
    }
}
