/*
 * Wraps a value with a selected flag and a Guid that each new instance receives when it is
 * constructed.
 */
using System;

namespace OMS.Domain.Models
{
    public class SelectionModel<T>
    {
        public SelectionModel()
        {
            Id = Guid.NewGuid();
        }

        public Guid Id { get; set; }
        public bool IsSelected { get; set; }
        public T Value { get; set; }
    }
}
