/*
 * Tax code model that adds a code, a description and a TaxCodeType to the members of IIdModel.
 */
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Models;

namespace OMS.Shared.Common.Helpers.Interfaces;

public interface ITaxCodeModel : IIdModel
{
    string Code { get; set; }

    string Description { get; set; }

    TaxCodeType Type { get; set; }
}
