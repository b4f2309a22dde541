/*
 * Whether a generated number gets a numerical or alphabetic suffix.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Settings;

public enum NumberGenerationSuffixType
{
	[Description("numerical")]
	Numerical = 0,

	[Description("alphabetic")]
	Alphabetic = 1
}
