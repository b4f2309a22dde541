/*
 * Pairs a NextStepMode value with a label and a description for offering it as a choice.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Domain.Models.Dictionary
{
    public class NextStepModeOption
    {
        public NextStepMode Value { get; set; }

        public string Label { get; set; }

        public string Description { get; set; }
    }
}
