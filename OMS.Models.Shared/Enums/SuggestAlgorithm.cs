/*
 * Algorithms for suggestions, labelled with their own names.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Enums;

public enum SuggestAlgorithm
{
    [Description("FastPairCounting")] FastPairCounting,
    [Description("PyTorchRecommenders")] PyTorchRecommenders
}
