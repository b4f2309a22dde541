/*
 * Reports whether applying is allowed and opens the control after a given one.
 */
namespace OMS.Controls.DateTimeControls;
public interface IAdditionalOrderDateControl
{
	bool CanApply();
	void AutoOpenNextControl(AutoOpenItemType currentControl);
}
