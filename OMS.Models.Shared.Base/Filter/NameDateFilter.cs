/*
 * Name filter extended with one optional date criterion.
 */
using System;

namespace OMS.Models.Shared.Base.Filter
{
    public class NameDateFilter : NameFilter
    {
        public DateTime? Date { get; set; }
    }
}
