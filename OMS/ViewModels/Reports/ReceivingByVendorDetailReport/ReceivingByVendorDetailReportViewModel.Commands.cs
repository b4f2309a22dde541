/*
 * Binds the command that opens the checked report rows as transactions to the OpenOrder handler.
 */
using MireDex.Client.Commands;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.ViewModels.Core.Base;

namespace OMS.ViewModels.Reports.ReceivingByVendorDetailReport
{
    public partial class ReceivingByVendorDetailReportViewModel
    {
        public DelegateCommand OpenOrderCommand => GetCommand(() => OpenOrderCommand, OpenOrder);
    }
}
