/*
 * Adds end-of-list detection to ListView: after a scroll, wheel or key message, a deferred check
 * raises ScrollToEnd once for each distinct last item when that item is fully visible.
 */
using System;
using System.Windows.Forms;

namespace CommonWindow
{
    /// <summary>
    /// 滚动（滚动条、鼠标滚轮、键盘）到最后一行时触发 ScrollToEnd，用于加载下一页
    /// </summary>
    public class MyListView : ListView
    {
        private const int WM_KEYDOWN = 0x0100;
        private const int WM_VSCROLL = 0x0115;
        private const int WM_MOUSEWHEEL = 0x020A;

        //已触发过 ScrollToEnd 的最后一行，同一行不重复触发
        private ListViewItem m_endItem;

        public event ScrollEventHandler ScrollToEnd;

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            if (m.Msg == WM_VSCROLL || m.Msg == WM_MOUSEWHEEL || m.Msg == WM_KEYDOWN)
            {
                // Mono 的滚动条在改变位置之前就发出 WM_VSCROLL，所以等消息处理完再检查
                BeginInvoke(new Action(checkScrollToEnd));
            }
        }

        private void checkScrollToEnd()
        {
            if (Items.Count == 0)
            {
                return;
            }
            ListViewItem lastItem = Items[Items.Count - 1];
            // Example: with 20 items it fires with NewValue 19 once item 19's bottom edge is
            // within the client area; further scrolling does not fire again until an item is
            // appended.
            if (lastItem != m_endItem && lastItem.Bounds.Bottom <= ClientRectangle.Bottom)
            {
                m_endItem = lastItem;
                if (ScrollToEnd != null)
                {
                    ScrollToEnd(this, new ScrollEventArgs(ScrollEventType.EndScroll, Items.Count - 1));
                }
            }
        }
    }
}
