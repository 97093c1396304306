/*
 * Touch test tool window that tracks a horizontal swipe on a scroll viewer and shows touch
 * positions in a text block. TouchDown records the scroll viewer's horizontal offset and the start
 * point relative to the window, then attaches the TouchMove handler; TouchMove turns the finger's
 * horizontal travel into a move offset and flips the backward flag once it passes 50 either way;
 * TouchUp detaches the move handler and resets the offset.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Framework;
using IXVOTRA.UI.Views;
using IXVOTRA.Common.Enum;
using System.Windows.Controls;

namespace IXVOTRA.UI.Views
{
    public partial class TouchTestWindow : ToolWindow
    {
        private Point _startPosition;
        private double _startHorizontalOffset = 0;
        private bool _isMoveBackward = false;   // 是否为后退手势
        private double _moveOffset = 0;         // 移动偏移量

        #region << Ctors >>
        public TouchTestWindow()
            : base()
        {
            _isMoveBackward = true;
            this.InitializeComponent();
            this._ViewModel = new ViewModels.TouchTestViewModel();
        }
        #endregion
        private void svTouch_TouchDown(object sender, TouchEventArgs e)
        {
            // Removing before adding keeps exactly one TouchMove subscription even if TouchDown
            // fires again before TouchUp.
            svTouch.TouchMove -= svTouch_TouchMove;
            svTouch.TouchMove += svTouch_TouchMove;

            _startHorizontalOffset = svTouch.HorizontalOffset;  // 水平偏移量

            TouchPoint _curTouchPoint = e.GetTouchPoint((IInputElement)this);
            _startPosition = _curTouchPoint.Position;

            txbTouch.Text = "(TouchDown) Position: " + _startPosition.X.ToString() + ", " + _startPosition.Y.ToString();
        }

        private void svTouch_TouchUp(object sender, TouchEventArgs e)
        {
            svTouch.TouchMove -= svTouch_TouchMove;

            if (_isMoveBackward == false && Math.Abs(_moveOffset) > 50)
            {
                // 执行前进手势
            }
            else if (_isMoveBackward == true && Math.Abs(_moveOffset) > 50)
            {
                // 执行后退手势
            }

            _moveOffset = 0;
            txbTouch.Text = "(TouchUp)";
        }

        private void svTouch_TouchMove(object sender, TouchEventArgs e)
        {
            TouchPoint _curTouchPoint = e.GetTouchPoint((IInputElement)this);
            double _swipeOffset = _curTouchPoint.Position.X - _startPosition.X; // 滑动偏移量

            // Example: start offset 0 and the finger moving 80 right gives -80 and marks backward;
            // 80 left gives 80 and marks forward; within ±50 the previous direction is kept.
            _moveOffset = _startHorizontalOffset - _swipeOffset;

            if (_moveOffset <= -50)
            {
                this._isMoveBackward = true;  // 后退手势
            }
            else if (_moveOffset >= 50)
            {
                this._isMoveBackward = false; // 前移手势
            }

            txbTouch.Text = "(TouchMove) Position: " + _curTouchPoint.Position.X.ToString() + ", " + _curTouchPoint.Position.Y.ToString();
        }
    }
}
