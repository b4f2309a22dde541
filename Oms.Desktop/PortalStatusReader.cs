/*
 * Checks that a page address belongs to a marketplace's seller site and supplies a script that
 * scrapes order rows from that page's tables. Parse then validates the JSON the script returns and
 * turns it into PortalOrderRow values.
 */
using System.Text.Json;
using Oms.Domain;

namespace Oms.Desktop;

public static class PortalStatusReader
{
    public static bool Allowed(Marketplace market, string source)
    {
        // Only https with an exact host match passes. Any marketplace other than Meesho or
        // Flipkart is checked against the Amazon host.
        return Uri.TryCreate(source, UriKind.Absolute, out var uri) && uri.Scheme == "https"
            && uri.Host == (market == Marketplace.Meesho ? "supplier.meesho.com"
                : market == Marketplace.Flipkart ? "seller.flipkart.com"
                : "sellercentral.amazon.in");
    }

    /// <summary>
    /// Tables that have neither a sub-order column nor an order-id column are skipped. A sub-order
    /// id needs 12–24 digits, an underscore and more digits. When the row has no status cell, the
    /// status comes from the page path, so a page ending in "/shipped" gives "Shipped". With no
    /// order column, "123456789012_1" gives order id "123456789012".
    /// </summary>
    public static string ReadScript => """
(()=>{
  const clean=s=>(s||'').replace(/\s+/g,' ').trim();
  const path=location.pathname.toLowerCase();
  const known=path.endsWith('/ready-to-ship')?'Ready to Ship':path.endsWith('/shipped')?'Shipped':path.endsWith('/cancelled')?'Cancelled':path.endsWith('/pending')?'Pending':'';
  const rows=[];
  for(const table of document.querySelectorAll('table,[role=table],[role=grid]')){
    const headers=[...table.querySelectorAll('thead th,thead td,[role=columnheader]')].map(e=>clean(e.innerText||e.textContent).toLowerCase());
    const find=pattern=>headers.findIndex(h=>pattern.test(h));
    const sub=find(/sub.?order/),order=find(/^order\s*(id|number|no\.?$)/),sku=find(/sku/),qty=find(/^(quantity|qty)$/),courier=find(/courier|delivery partner/),status=find(/^(order\s*)?status$/);
    if(sub<0&&order<0)continue;
    for(const row of table.querySelectorAll('tbody tr,[role=row]')){
      const cells=[...row.querySelectorAll(':scope > td,:scope > [role=cell],:scope > [role=gridcell]')];
      const at=i=>i>=0&&cells[i]?clean(cells[i].innerText||cells[i].textContent):'';
      const idCell=at(sub>=0?sub:order).replace(/\s+/g,'');
      const identity=sub>=0?(idCell.match(/\d{12,24}_\d+/)||[])[0]:(idCell.match(/[A-Za-z0-9][A-Za-z0-9_-]{8,50}/)||[])[0];
      const state=at(status)||known;
      if(!identity||!state)continue;
      rows.push({identity,orderId:at(order)||(sub>=0?identity.split('_')[0]:identity),sku:at(sku),quantity:/^\d+$/.test(at(qty))?Number(at(qty)):0,courier:at(courier),status:state});
    }
  }
  return {rows};
})()
""";

    public static IReadOnlyList<PortalOrderRow> Parse(string json)
    {
        using var doc = JsonDocument.Parse(json);
        if (!doc.RootElement.TryGetProperty("rows", out var rows) || rows.ValueKind != JsonValueKind.Array)
            return [];
        var result = new List<PortalOrderRow>();
        foreach (var row in rows.EnumerateArray())
        {
            string Get(string name) => row.TryGetProperty(name, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() ?? "" : "";
            var identity = Get("identity");
            var status = Get("status");
            // Rows with an out-of-range identity or status are dropped silently, which bounds what
            // the page script can pass on.
            if (identity.Length is < 9 or > 64 || status.Length is < 1 or > 80) continue;
            // A quantity that is missing, not a number or outside Int32 becomes 0.
            var qty = row.TryGetProperty("quantity", out var q2) && q2.ValueKind == JsonValueKind.Number && q2.TryGetInt32(out var n) ? n : 0;
            result.Add(new PortalOrderRow(identity, Get("orderId"), Get("sku"), qty, Get("courier"), status));
        }
        return result;
    }
}
