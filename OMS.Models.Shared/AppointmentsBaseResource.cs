/*
 * A resource with an optional integer id and a name.
 */
namespace OMS.Models.Shared
{
    public class AppointmentsBaseResource
    {
        public int? Id { get; set; }
        public string Name { get; set; }
    }
}
