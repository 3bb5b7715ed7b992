using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

public abstract partial class AutoHidePanel : Control
{
    protected sealed partial class AutoHideTabCollection : IEnumerable<AutoHideItem>
    {
        /// <summary>
        /// Keeps the dock area so the tabs can be read from it when the collection is walked.
        /// </summary>
        private readonly DockArea dockArea;
        private readonly AutoHideSlotArray slots;

        /// <summary>
        /// Exactly one of the four auto-hide slots is marked selected, the one matching dockState;
        /// a non-auto-hide state leaves all four unselected.
        /// </summary>
        internal AutoHideTabCollection(DockArea dockArea, DockState dockState)
        {
            this.dockArea = dockArea;
            slots = new AutoHideSlotArray();
            GetSlots().GetSlot(DockState.DockTopAutoHide).SetSelected(dockState == DockState.DockTopAutoHide);
            GetSlots().GetSlot(DockState.DockBottomAutoHide).SetSelected(dockState == DockState.DockBottomAutoHide);
            GetSlots().GetSlot(DockState.DockLeftAutoHide).SetSelected(dockState == DockState.DockLeftAutoHide);
            GetSlots().GetSlot(DockState.DockRightAutoHide).SetSelected(dockState == DockState.DockRightAutoHide);
        }

        /// <summary>
        /// Count is checked again on each step, so items added or removed while enumerating change
        /// how far the loop goes instead of failing.
        /// </summary>
        IEnumerator<AutoHideItem> IEnumerable<AutoHideItem>.GetEnumerator()
        {
            for (int i = 0; i < GetCount(); i++)
            {
                yield return GetItem(i);
            }
        }

        /// <summary>
        /// The non-generic enumerator repeats the generic loop so both interfaces yield the same
        /// items in the same order.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            for (int i = 0; i < GetCount(); i++)
            {
                yield return GetItem(i);
            }
        }

        internal sealed partial class AutoHideSlot
        {
            private readonly DockState dockState;

            public AutoHideSlot(DockState dockState)
            {
                this.dockState = dockState;
            }
        }

        internal sealed partial class AutoHideSlotArray
        {
            private readonly AutoHideSlot[] slots;

            public AutoHideSlotArray()
            {
                // The order is fixed as top, bottom, left, right; anything that indexes the array
                // relies on this order.
                slots = new AutoHideSlot[]
                {
                    new AutoHideSlot(DockState.DockTopAutoHide),
                    new AutoHideSlot(DockState.DockBottomAutoHide),
                    new AutoHideSlot(DockState.DockLeftAutoHide),
                    new AutoHideSlot(DockState.DockRightAutoHide)
                };
            }
        }
    }

    protected sealed partial class PaneCollection : IEnumerable<PaneItem>
    {
        private readonly ChartPanel panel;

        internal PaneCollection(ChartPanel panel)
        {
            this.panel = panel;
        }

        /// <summary>
        /// Yields panes by index and reads the count on every step rather than taking a snapshot.
        /// </summary>
        IEnumerator<PaneItem> IEnumerable<PaneItem>.GetEnumerator()
        {
            for (int i = 0; i < GetCount(); i++)
            {
                yield return GetItem(i);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            for (int i = 0; i < GetCount(); i++)
            {
                yield return GetItem(i);
            }
        }
    }
}
