/*
 * A WPF menu item that fires its click only when a left-button press that began on it is released
 * with the pointer still inside it. A press captures the mouse and sets the flag. While captured,
 * pointer moves and resizes re-check the bounds and clear or set the flag. Release reads the flag,
 * drops capture, then clicks only if the flag is still set.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using JetBrains.Annotations;

namespace OMS.Controls
{
    public class SafeClickMenuItem:MenuItem
    {
        /// <summary>
        /// True while a captured press is over the item; cleared when this element loses capture.
        /// </summary>
        private bool _isMouseDownInsideMenuItem;

        public SafeClickMenuItem()
        {
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            e.Handled = true;
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                CaptureMouse();

                if (IsMouseCaptured)
                {
                    if (e.ButtonState == MouseButtonState.Pressed)
                    {
                        if (!_isMouseDownInsideMenuItem)
                        {
                            _isMouseDownInsideMenuItem = true;
                        }
                    }
                    else
                    {
                        ReleaseMouseCapture();
                    }
                }
            }

            base.OnMouseLeftButtonDown(e);
        }
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            e.Handled = true;
            // Read before releasing capture, because releasing raises OnLostMouseCapture, which
            // clears the flag.
            var pressed = _isMouseDownInsideMenuItem;
            if (IsMouseCaptured)
            {
                ReleaseMouseCapture();
            }
            if (pressed)
            {
                OnClick();
            }

            base.OnMouseLeftButtonUp(e);
        }

        protected override void OnLostMouseCapture(MouseEventArgs e)
        {
            base.OnLostMouseCapture(e);
            // Capture-loss events coming from child elements are ignored; only this element's own
            // loss resets the flag.
            if (!Equals(e.OriginalSource, this))
                return;

            _isMouseDownInsideMenuItem = false;
        }

        private void UpdateIsPressed()
        {
            Point p = Mouse.PrimaryDevice.GetPosition(this);
            // Bounds are inclusive in local coordinates: with ActualWidth 120, X = 130 is outside,
            // so the flag clears and release will not click.
            if (p.X >= 0.0 && p.X <= ActualWidth &&
                p.Y >= 0.0 && p.Y <= ActualHeight)
            {
                if (!_isMouseDownInsideMenuItem)
                {
                    _isMouseDownInsideMenuItem = true;
                }
            }
            else if (_isMouseDownInsideMenuItem)
            {
                _isMouseDownInsideMenuItem = false;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (!IsMouseCaptured || Mouse.PrimaryDevice.LeftButton != MouseButtonState.Pressed)
                return;

            UpdateIsPressed();
            e.Handled = true;
        }
        protected override void OnRenderSizeChanged([NotNull] SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            // A size change can move the item's edge past a still pointer, so the flag is
            // re-checked without waiting for a move.
            if (IsMouseCaptured && Mouse.PrimaryDevice.LeftButton == MouseButtonState.Pressed)
            {
                UpdateIsPressed();
            }
        }
    }
}
