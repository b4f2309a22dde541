/*
 * Holds one location label row. The barcode text follows the numeric id whenever the id is set.
 */
using DevExpress.DataAccess.ObjectBinding;
using OMS.Shared.Common.Enums;

namespace OMS.Reports.DataSources.Label.LocationLabel
{
    [HighlightedClass]
    public class LocationLabelDataSource
    {
        private long? _id;
        [HighlightedMember]
        public long? Id
        { 
            get => _id; 
            set
            {
                _id = value;
                // The barcode is rebuilt on every Id assignment and left-padded to six characters:
                // 42 gives "000042", while 1234567 stays "1234567" because PadLeft never
                // truncates. A later direct Barcode assignment wins until Id is set again.
                Barcode = _id.ToString().PadLeft(6, '0');
            }
        }
        [HighlightedMember] public string Barcode { get; set; }
        [HighlightedMember] public string Store { get; set; }
        [HighlightedMember] public string LocationName { get; set; }
        [HighlightedMember] public InventoryLocationType LocationType { get; set; }
    }
}
