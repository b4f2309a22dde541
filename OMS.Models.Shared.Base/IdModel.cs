/*
 * Minimal holder for a nullable long id, usable wherever an IIdModel is expected.
 */
using OMS.Shared.Common.Models;

namespace OMS.Models.Shared.Base
{
    public class IdModel : IIdModel
    {
        public IdModel()
        {
        }

        public IdModel(long? id)
        {
            Id = id;
        }

        public long? Id { get; set; }
    }
}
