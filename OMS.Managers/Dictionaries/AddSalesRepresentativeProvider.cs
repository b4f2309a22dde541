/*
 * Applies the generic add-through-dialog flow to SalesRepresentativeDto records.
 */
using OMS.Managers.Dictionaries.Base;
using OMS.Models.Shared.Dictionaries.SaleRep;

namespace OMS.Managers.Dictionaries
{
    public class AddSalesRepresentativeProvider : AddNamedDictionaryBaseProvider<SalesRepresentativeDto>
    {
    }
}
