/*
 * Carries caption and visibility settings for four packaging columns (quantity per case, number of
 * cases, cases per pallet and number of pallets), each as a name plus a show flag.
 */
using DevExpress.DataAccess.ObjectBinding;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.Settings;

namespace OMS.Reports.DataSources
{
    [HighlightedClass]
    public class ItemPackagingFormBuilderDataSourceRow
    {
        public string QtyPerCaseName { get; set; }
        public bool ShowQtyPerCaseColumn { get; set; }

        public string NumOfCasesName { get; set; }
        public bool ShowNumOfCasesColumn { get; set; }

        public string CasePerPalletName { get; set; }
        public bool ShowCasePerPalletColumn { get; set; }

        public string NumOfPalletsName { get; set; }
        public bool ShowNumOfPalletsColumn { get; set; }
    }
}
