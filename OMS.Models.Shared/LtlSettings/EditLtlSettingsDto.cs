/*
 * Adds a list of carriers alongside the inherited per-carrier credential lists.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Dictionaries.Carrier;

namespace OMS.Models.Shared.LtlSettings
{
    public class EditLtlSettingsDto : LtlSettingsDto
    {
        public IList<CarrierDto> Carriers { get; set; }
    }
}
