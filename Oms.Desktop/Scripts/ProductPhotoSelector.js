// Picks the product photo of one order-table row from its plain <img> elements. Put before the
// portal scripts that read rows (PortalWindow's image lookup, MeeshoPortal.js); callers read
// omsProductPhoto.fromRow(row).imageUrl, which is '' when the row shows no photo.
const omsProductPhoto={
  // The largest visible, loaded image of at least 40×40 px: smaller ones are icons.
  fromRow(row){
    const images=[...row.querySelectorAll('img')].filter(img=>img.getClientRects().length&&img.complete&&img.naturalWidth>=40&&img.naturalHeight>=40);
    images.sort((a,b)=>b.naturalWidth*b.naturalHeight-a.naturalWidth*a.naturalHeight);
    return {imageUrl:images.length?(images[0].currentSrc||images[0].src):''};
  }
};
