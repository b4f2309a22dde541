/*
 * Another NameDto specialization of the add-through-dialog flow, with no extra behavior.
 */
using OMS.Managers.Dictionaries.Base;
using OMS.Models.Shared.Base;

namespace OMS.Managers.Dictionaries
{
    public class AddTruckTypeProvider : AddNamedDictionaryBaseProvider<NameDto>
    {
    }
}
