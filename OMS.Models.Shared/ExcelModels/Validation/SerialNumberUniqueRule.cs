/*
 * Validation rule that fails when a serial number already appears in the used list, naming the
 * order that holds it.
 */
using System.Collections.Generic;
using System.Linq;
using OMS.Shared.Common.Primitives.Validation;
using OMS.Models.Shared.Item.Item.LotSerial;

namespace OMS.Models.Shared.ExcelModels.Validation
{
    public sealed class SerialNumberUniqueRule : IRule
    {
        private readonly IList<SerialNumberOrderNameDto> _usedSerialNumbers;
        private readonly string _serialNumber;
        private readonly string _messagePattern;

        public SerialNumberUniqueRule(IList<SerialNumberOrderNameDto> usedSerialNumbers,
            string serialNumber, string messagePattern)
        {
            _usedSerialNumbers = usedSerialNumbers;
            _serialNumber = serialNumber;
            _messagePattern = messagePattern;
        }

        public IRuleOutput Output()
        {
            // The comparison is exact and case-sensitive; a null serial matches only entries whose
            // SerialNumber is null.
            if (_usedSerialNumbers.Any(s => s.SerialNumber == _serialNumber))
            {
                // The pattern's {0} receives the order number of the first match; for example,
                // "Used in {0}" with order 5 gives "Used in 5".
                return new Fail(string.Format(_messagePattern,
                    _usedSerialNumbers.First(s => s.SerialNumber == _serialNumber).OrderNumber));
            }

            return new Success();
        }
    }
}
