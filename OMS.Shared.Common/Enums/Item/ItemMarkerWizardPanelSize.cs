/*
 * Width choice for the wizard panel, either 1200 or 1600 px.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Item;

public enum ItemMarkerWizardPanelSize
{
	[Description("1200 px")]
	Size1200px = 0,

	[Description("1600 px")]
	Size1600px = 1
}
