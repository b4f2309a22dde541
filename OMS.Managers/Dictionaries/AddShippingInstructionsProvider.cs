/*
 * Applies the generic add-through-dialog flow to plain NameDto records.
 */
using OMS.Managers.Dictionaries.Base;
using OMS.Models.Shared.Base;

namespace OMS.Managers.Dictionaries
{
    public class AddShippingInstructionsProvider : AddNamedDictionaryBaseProvider<NameDto>
    {
    }
}
