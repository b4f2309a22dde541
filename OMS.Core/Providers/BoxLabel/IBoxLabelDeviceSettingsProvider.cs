/*
 * Exposes the printer name and an optional box label size.
 */
using OMS.Models.Shared.Enums.LabelSize;

namespace OMS.Core.Providers.BoxLabel;

public interface IBoxLabelDeviceSettingsProvider
{
	string Printer { get; }

	BoxLabelSize? Size { get; }
}
