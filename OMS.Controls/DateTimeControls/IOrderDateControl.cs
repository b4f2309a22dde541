/*
 * Exposes a RaiseCanApply call and whether the control's popup is open.
 */
namespace OMS.Controls.DateTimeControls;
public interface IOrderDateControl
{
	void RaiseCanApply();
	bool IsPopupOpen { get; }
}
