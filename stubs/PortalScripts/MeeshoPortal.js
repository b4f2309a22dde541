// Stand-in for MeeshoPortal.js, Oms.Desktop's adapter for the Meesho supplier panel (an outside
// site). MeeshoWorkflow runs it in the page after ProductPhotoSelector.js and calls
// oms[method](payload) (selectionInfo, snapshot, pendingFirst, selectTargets, openAccept,
// confirmAccept, result, ready, readySnapshot, labelStatus, label, decodeImage, ...), posting
// back what the call resolves to. The real adapter reads and clicks the panel's own markup, which
// is not in the repository. This stand-in answers every call with a failed reply, so the
// workflow stops with its message before anything is selected, accepted or downloaded.
// Embedded into Oms.Desktop by its project file as Oms.Desktop.MeeshoPortal.js.
const oms=new Proxy({},{get:()=>async()=>({ok:false,code:'NotInBuild',error:'Meesho order automation is not part of this build; no order was accepted and no label was downloaded.'})});
