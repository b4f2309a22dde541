// Run by PortalWindow on every page it loads: a small badge in the page's corner that shows the
// page is open in OMS. It takes no clicks (pointer-events: none) and is added once per page.
(()=>{
  if(document.getElementById('oms-portal-overlay'))return;
  const badge=document.createElement('div');
  badge.id='oms-portal-overlay';
  badge.textContent='OMS';
  badge.style.cssText='position:fixed;right:8px;bottom:8px;z-index:2147483647;pointer-events:none;padding:2px 8px;border-radius:4px;background:rgba(67,40,180,.85);color:#fff;font:600 11px sans-serif';
  document.documentElement.appendChild(badge);
})();
