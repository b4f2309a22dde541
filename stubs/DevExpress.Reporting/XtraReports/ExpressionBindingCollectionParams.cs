// Stand-in for DevExpress.XtraReports.UI.ExpressionBindingCollection.AddRange taking its bindings as a
// params list (DevExpress is not served by any registry); written from the callers, which pass one
// binding without an array (OMS.Reports ShipOrderReport).
namespace DevExpress.XtraReports.UI
{
    public static class ExpressionBindingCollectionParams
    {
        public static void AddRange(this ExpressionBindingCollection collection, params ExpressionBinding[] bindings)
        {
            foreach (var b in bindings) collection.Add(b);
        }
    }
}
