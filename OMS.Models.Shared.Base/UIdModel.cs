/*
 * Minimal holder for a nullable Guid id, for code that expects an IUIdModel.
 */
using OMS.Shared.Common.Models;
using System;

namespace OMS.Models.Shared.Base
{
    public class UIdModel : IUIdModel
    {
        public UIdModel()
        {
        }

        public UIdModel(Guid? id)
        {
            Id = id;
        }

        public Guid? Id { get; set; }
    }
}
