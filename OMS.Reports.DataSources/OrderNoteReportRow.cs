/*
 * Note row made of a name and a text; ToString yields Text, the note body.
 */
using OMS.Shared.Common.Models;

namespace OMS.Reports.DataSources
{
    public class OrderNoteReportRow : IReportOrderNoteModel
    {
        public string Name { get; set; }

        public string Text { get; set; }

        public override string ToString()
        {
            return Text;
        }
    }
}
