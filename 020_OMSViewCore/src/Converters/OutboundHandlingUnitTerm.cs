using System.Diagnostics.CodeAnalysis;
using System.Windows;

using OMS.Core.UtilityExtensions;
using OMS.Domain.Common;
using OMS.Domain.SecurityTrading.Orders;
using OMS.Domain.SecurityTrading.Orders.Fix;
using OMS.Domain.SecurityTrading.Orders.Info;
using OMS.Domain.SecurityTrading.Orders.Rebalance;
using OMS.Domain.SecurityTrading.Positions.Virtual;
using OMS.Shared.Common.Configuration.Main;
using OMS.Utils.Formatter;

namespace OMS.View.Core.Converters
{
    /// <summary>
    /// Chooses a wording of the outbound handling unit name; members number from zero, so add new
    /// ones last.
    /// </summary>
    public enum OutboundHandlingUnitTerm
    {
        Singular,
        Plural,
        Abbreviation,
        BulkAssignTitle,
        SingularLower,
    }
}
