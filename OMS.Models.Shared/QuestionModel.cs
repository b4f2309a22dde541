/*
 * Holds question text with an optional index, null when no index is set.
 */
namespace OMS.Models.Shared
{
    public class QuestionModel
    {
        public string Question { get; set; }
        public int? Index { get; set; }
    }
}
