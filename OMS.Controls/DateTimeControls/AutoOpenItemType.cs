/*
 * Identifies the current control for AutoOpenNextControl; values run 0–8, then 9, 10, 12, 13.
 */
namespace OMS.Controls.DateTimeControls;

public enum AutoOpenItemType
{
	PresetDate,
	TimeFrame,
	PresetTime,
	TruckType,
	CancelDate,
	ShippingInstructions,
	Representative,
	ContactName,
	CustomerPo,

	Approve = 9,
	None = 10,
	CellPhone = 12,
	AdaCode = 13,
}
