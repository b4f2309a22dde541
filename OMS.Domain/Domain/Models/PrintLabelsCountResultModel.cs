/*
 * Returns the chosen label count and whether carton labels should also print.
 */
namespace OMS.Domain.Models
{
    public class PrintLabelsCountResultModel
    {
        public int LabelsCount { get; set; }

        public bool PrintCartonLabels { get; set; }
    }
}
