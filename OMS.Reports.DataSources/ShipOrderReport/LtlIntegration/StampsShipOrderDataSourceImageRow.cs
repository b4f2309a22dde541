/*
 * Wraps a single image Stream as a bindable row for the DevExpress wizard.
 */
using System.IO;
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.ShipOrderReport.LtlIntegration
{
    [HighlightedClass]
    public class StampsShipOrderDataSourceImageRow
    {
        [HighlightedMember]
        public Stream Image { get; set; }
    }
}
