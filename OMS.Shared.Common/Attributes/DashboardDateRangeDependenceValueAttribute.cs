/*
 * Attribute that pairs a main and a margin DashboardDateType with a ToDate flag; all three are
 * read-only once constructed.
 */
using OMS.Shared.Common.Enums.Dashboard;
using System;

namespace OMS.Shared.Common.Attributes
{
    public class DashboardDateRangeDependenceValueAttribute: Attribute
    {
        /// <summary>
        /// Shorter form that chains to the full constructor with ToDate false, so omitting the flag
        /// equals passing false.
        /// </summary>
        public DashboardDateRangeDependenceValueAttribute(DashboardDateType mainType, DashboardDateType marginType)
            :this(mainType, marginType, false)
        { 
        }

        public DashboardDateRangeDependenceValueAttribute(DashboardDateType mainType, DashboardDateType marginType, bool toDate)
        {
            MainType = mainType;
            MarginType = marginType;
            ToDate = toDate;
        }

        public DashboardDateType MainType { get; }

        public DashboardDateType MarginType { get; }
        public bool ToDate { get; }
    }
}
