/*
 * Lists the panes that an auto-hide strip shows for one side of a dock area, and the windows shown
 * in one pane. AutoHideTabCollection keeps four slots, one per auto-hide side, and selects only
 * the slot for the side it was built with. Its count and items then scan the dock area's panes on
 * each call, keeping every pane that is shown and whose dock state has a selected slot.
 * PaneCollection reads a pane's displaying contents by index. Both enumerators call the count
 * before each item, so they follow the panes as they are at each step rather than a snapshot.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

public abstract partial class AutoHidePanel : Control
{
    protected sealed partial class AutoHideTabCollection : IEnumerable<AutoHideItem>
    {
        private readonly DockPanel dockArea;
        private readonly AutoHideSlotArray slots;

        internal AutoHideTabCollection(DockPanel dockArea, DockState dockState)
        {
            this.dockArea = dockArea;
            slots = new AutoHideSlotArray();
            // Exactly one slot is selected when dockState is one of the four auto-hide states. For
            // any other state, such as a plain docked one, no slot is selected and the collection
            // is empty.
            GetSlots().GetSlot(DockState.DockTopAutoHide).SetSelected(dockState == DockState.DockTopAutoHide);
            GetSlots().GetSlot(DockState.DockBottomAutoHide).SetSelected(dockState == DockState.DockBottomAutoHide);
            GetSlots().GetSlot(DockState.DockLeftAutoHide).SetSelected(dockState == DockState.DockLeftAutoHide);
            GetSlots().GetSlot(DockState.DockRightAutoHide).SetSelected(dockState == DockState.DockRightAutoHide);
        }

        IEnumerator<AutoHideItem> IEnumerable<AutoHideItem>.GetEnumerator()
        {
            // GetCount is evaluated again on every pass, and GetItem rescans from the first pane
            // each time, so enumerating n items walks the pane list about n squared times.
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

        private AutoHideSlotArray GetSlots()
        {
            return slots;
        }

        /// <summary>
        /// The visible panes of the dock area whose state is a selected slot's.
        /// </summary>
        private int GetCount()
        {
            int count = 0;
            // GetCount and GetItem must filter the same way and in the same order, or an index
            // below the count could run past the matching panes and throw.
            foreach (DockPane pane in dockArea.Panes)
            {
                if (GetSlots().Contains(pane))
                {
                    count++;
                }
            }
            return count;
        }

        private AutoHideItem GetItem(int index)
        {
            int i = 0;
            foreach (DockPane pane in dockArea.Panes)
            {
                // Because && short-circuits, i grows only for panes that pass Contains, so index
                // counts matching panes only. Example: with panes A (hidden), B (top) and C (top),
                // index 1 skips A without counting it, counts B as 0 and returns C.
                if (GetSlots().Contains(pane) && i++ == index)
                {
                    return new AutoHideItem(pane);
                }
            }
            // Reached when index is negative or not less than the number of matching panes.
            throw new System.ArgumentOutOfRangeException(nameof(index));
        }

        internal sealed partial class AutoHideSlot
        {
            private readonly DockState dockState;
            private bool selected;

            public AutoHideSlot(DockState dockState)
            {
                this.dockState = dockState;
            }

            public DockState GetDockState()
            {
                return dockState;
            }

            public bool IsSelected()
            {
                return selected;
            }

            public void SetSelected(bool value)
            {
                selected = value;
            }
        }

        internal sealed partial class AutoHideSlotArray
        {
            private readonly AutoHideSlot[] slots;

            public AutoHideSlotArray()
            {
                slots = new AutoHideSlot[]
                {
                    new AutoHideSlot(DockState.DockTopAutoHide),
                    new AutoHideSlot(DockState.DockBottomAutoHide),
                    new AutoHideSlot(DockState.DockLeftAutoHide),
                    new AutoHideSlot(DockState.DockRightAutoHide)
                };
            }

            public AutoHideSlot GetSlot(DockState dockState)
            {
                foreach (AutoHideSlot slot in slots)
                {
                    if (slot.GetDockState() == dockState)
                    {
                        return slot;
                    }
                }
                // Null for any state outside the four auto-hide ones, and Contains treats that as
                // belonging to no slot.
                return null;
            }

            /// <summary>
            /// A hidden pane is in no slot; a shown one is in the slot of its state when that slot
            /// is selected.
            /// </summary>
            public bool Contains(DockPane pane)
            {
                AutoHideSlot slot = pane.IsHidden ? null : GetSlot(pane.DockState);
                return slot != null && slot.IsSelected();
            }
        }
    }

    protected sealed partial class PaneCollection : IEnumerable<PaneItem>
    {
        private readonly DockPane panel;

        internal PaneCollection(DockPane panel)
        {
            this.panel = panel;
        }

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

        private int GetCount()
        {
            // Count and indexing both read DisplayingContents, so enumeration follows that list's
            // current order and length.
            return panel.DisplayingContents.Count;
        }

        private PaneItem GetItem(int index)
        {
            return new PaneItem(panel.DisplayingContents[index]);
        }
    }

    /// <summary>
    /// An auto-hidden pane as the strip lists it.
    /// </summary>
    protected sealed class AutoHideItem
    {
        private readonly DockPane pane;

        public AutoHideItem(DockPane pane)
        {
            this.pane = pane;
        }

        public DockPane GetPanel()
        {
            return pane;
        }
    }

    /// <summary>
    /// One window's tab on the strip.
    /// </summary>
    protected sealed class PaneItem
    {
        private readonly IDockContent content;

        public PaneItem(IDockContent content)
        {
            this.content = content;
        }

        public IDockContent GetContent()
        {
            return content;
        }
    }
}
