using MireDex.Client.ViewModels;

namespace OMS.ViewModels.CrmInventoryOverview.Dialogs
{
    /// <summary>
    /// Fila de la comparativa del diálogo de refresco de precios:
    /// valor guardado en el sheet vs valor actual en el Item Master. Los valores se
    /// filtran según los campos elegidos para refrescar.
    /// </summary>
    public class RefreshPricingRowViewModel : NotificationObject
    {
        /// <summary>
        /// Plain properties with no change notification; each row is built once per Recompute, and
        /// fields not selected are left null so their columns show blank.
        /// </summary>
        public string ItemName { get; set; }

        public decimal? SavedCost { get; set; }

        public decimal? CurrentCost { get; set; }

        public decimal? SavedLanded { get; set; }

        public decimal? CurrentLanded { get; set; }

        public decimal? SavedMsrp { get; set; }

        public decimal? CurrentMsrp { get; set; }

        public decimal? SavedRate { get; set; }

        public decimal? CurrentRate { get; set; }

        public decimal? SavedPrice { get; set; }

        public decimal? CurrentPrice { get; set; }
    }
}
