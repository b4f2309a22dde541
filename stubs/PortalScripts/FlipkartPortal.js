// Stand-in for FlipkartPortal.js, Oms.Desktop's adapter for the Flipkart seller portal (an outside
// site). Its caller, FlipkartWorkflow, is itself a stand-in here (stubs/FlipkartWorkflow) and does
// not run it; the real adapter reads and clicks the portal's own markup, which is not in the
// repository. Written in the form of MeeshoPortal.js, whose caller's channel is known: every
// oms[method](payload) call answers with a failed reply (the ok/code/error of FlipkartReply),
// so nothing is accepted. Embedded into Oms.Desktop by its project file as Oms.Desktop.FlipkartPortal.js.
const oms=new Proxy({},{get:()=>async()=>({ok:false,code:'NotInBuild',error:'Flipkart order automation is not part of this build; no order was accepted.'})});
