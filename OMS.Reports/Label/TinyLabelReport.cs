/*
 * Before the report prints, takes the first TinyLabelDataSource from a list data source and passes
 * each of its five fields, with the table row that shows it, to TryHideControls. Any other kind of
 * data source leaves the rows as designed.
 */
using OMS.Reports.Core.Extensions;
using DevExpress.XtraReports.UI;
using OMS.Reports.DataSources.Label.TinyLabel;
using System.Collections.Generic;
using System.ComponentModel;

namespace OMS.Reports.Label
{
    public partial class TinyLabelReport : XtraReport
    {
        public TinyLabelReport()
        {
            InitializeComponent();
        }

        protected override void OnBeforePrint(CancelEventArgs e)
        {
            base.OnBeforePrint(e);

            if (DataSource is IList<TinyLabelDataSource> listDataSource)
            {
                // The table rows are shared by the whole report, so the first item's values decide
                // row visibility for every label printed from the list.
                RemoveEmptyLabels(listDataSource[0]);
            }
        }

        private void RemoveEmptyLabels(TinyLabelDataSource source)
        {                 
            source.SaleOrderNumber.TryHideControls(trOrderNumber);
            source.OrderDate.TryHideControls(trOrderDate);
            source.ShippingDate.TryHideControls(trShippingDate);
            source.CustomerName.TryHideControls(trCustomerName);
            source.CustomerPhone.TryHideControls(trCustomerPhone);
        }
    }
}
