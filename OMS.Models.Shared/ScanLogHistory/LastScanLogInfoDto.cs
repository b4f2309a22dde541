/*
 * Carries details of the latest scan log: a custom dictionary value, an optional image id and two
 * descriptions.
 */
using OMS.Models.Shared.Dictionaries.CustomDictionary;

namespace OMS.Models.Shared.ScanLogHistory;

public class LastScanLogInfoDto
{
	public CustomDictionaryOrderValueModel CustomDictionary { get; set; }

	public long? ImageId { get; set; }
	
	public string Description { get; set; }

	public string SecondaryDescription { get; set; }
}
