using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using WeifenLuo.WinFormsUI.Docking;

/// <summary>
/// Read-only view of the panels in one dock pane; changes go only through the internal add, move
/// and remove methods.
/// </summary>
public sealed class DockContentCollection : ReadOnlyCollection<DockPane>
{
	internal DockContentCollection(DockPane pane) : base(new List<DockPane>())
	{
		this.pane = pane;
		this.helper = new VisibleNestedPaneCollection(this);
	}

	public DockPane Pane()
	{
		return this.pane;
	}

	public VisibleNestedPaneCollection Helper()
	{
		return this.helper;
	}

	public DockState DockState()
	{
		return this.Pane().GetDockState();
	}

	public bool IsFloat()
	{
		return this.DockState() == WeifenLuo.WinFormsUI.Docking.DockState.Float;
	}

	internal void AddContent(DockPane content)
	{
		if (content == null)
		{
			return;
		}
		// A panel belongs to one collection only, so it is taken out of its old collection before
		// being added here.
		DockContentCollection panes = (content.GetContainer() != null) ? content.GetContainer().GetContents() : null;
		if (panes != null)
		{
			panes.RemoveContentCore(content);
		}
		base.Items.Add(content);
		// The old collection is closed only after the add, so moving a panel within one floating
		// pane does not close that pane halfway through the move.
		if (panes != null)
		{
			panes.CloseIfEmpty();
		}
	}

	private void CloseIfEmpty()
	{
		// Only an empty floating pane is closed; docked panes stay open when empty.
		if (base.Count != 0 || this.Pane().GetDockState() != WeifenLuo.WinFormsUI.Docking.DockState.Float)
		{
			return;
		}
		ContentPane contentPane = (ContentPane)this.Pane();
		if (contentPane.Disposing || contentPane.IsDisposed)
		{
			return;
		}
		if (NativeHelper.IsAvailable())
		{
			return;
		}
		// The close is posted rather than done now, so the pane is not disposed while the caller
		// is still running on it.
		NativeMethods.PostMessage(((ContentPane)this.Pane()).Handle, 1025, (IntPtr)0, (IntPtr)0);
	}

	public void MoveContent(DockPane content)
	{
		if (!base.Contains(content))
		{
			return;
		}
		NestedDockingStatus layout = content.GetLayoutState();
		DockPane next = null;
		// Finds the last later panel that is docked against this one, which takes its place.
		for (int i = base.Count - 1; i > base.IndexOf(content); i--)
		{
			if (base[i].GetLayoutState().PendingPane() == content)
			{
				next = base[i];
				break;
			}
		}
		if (next != null)
		{
			int nextIndex = base.IndexOf(next);
			// Swaps the two panels, then mirrors the alignment and uses the remaining share, e.g.
			// a proportion of 0.3 leaves 0.7.
			base.Items[base.IndexOf(content)] = next;
			base.Items[nextIndex] = content;
			NestedDockingStatus nextLayout = next.GetLayoutState();
			DockAlignment alignment;
			if (nextLayout.PendingAlignment() == DockAlignment.Right)
			{
				alignment = DockAlignment.Left;
			}
			else if (nextLayout.PendingAlignment() == DockAlignment.Left)
			{
				alignment = DockAlignment.Right;
			}
			else if (nextLayout.PendingAlignment() == DockAlignment.Bottom)
			{
				alignment = DockAlignment.Top;
			}
			else
			{
				alignment = DockAlignment.Bottom;
			}
			double num = 1.0 - nextLayout.Proportion();
			nextLayout.SetPendingDock(this, layout.PendingPane(), layout.PendingAlignment(), layout.Proportion());
			// Panels between the two that were docked against the moved panel are pointed at its
			// replacement so the layout stays connected.
			for (int j = nextIndex - 1; j > base.IndexOf(next); j--)
			{
				NestedDockingStatus layout2 = base[j].GetLayoutState();
				if (layout2.PendingPane() == content)
				{
					layout2.SetPendingDock(this, next, layout2.PendingAlignment(), layout2.Proportion());
				}
			}
			layout.SetPendingDock(this, next, alignment, num);
		}
	}

	internal void RemoveContent(DockPane content)
	{
		this.RemoveContentCore(content);
		this.CloseIfEmpty();
	}

	private void RemoveContentCore(DockPane content)
	{
		if (!base.Contains(content))
		{
			return;
		}
		NestedDockingStatus layout = content.GetLayoutState();
		DockPane next = null;
		for (int i = base.Count - 1; i > base.IndexOf(content); i--)
		{
			if (base[i].GetLayoutState().PendingPane() == content)
			{
				next = base[i];
				break;
			}
		}
		if (next != null)
		{
			int nextIndex = base.IndexOf(next);
			base.Items.Remove(next);
			// The replacement takes the removed panel's slot and its dock target, alignment and
			// proportion.
			base.Items[base.IndexOf(content)] = next;
			next.GetLayoutState().SetPendingDock(this, layout.PendingPane(), layout.PendingAlignment(), layout.Proportion());
			for (int j = nextIndex - 1; j > base.IndexOf(next); j--)
			{
				NestedDockingStatus layout2 = base[j].GetLayoutState();
				if (layout2.PendingPane() == content)
				{
					layout2.SetPendingDock(this, next, layout2.PendingAlignment(), layout2.Proportion());
				}
			}
		}
		else
		{
			base.Items.Remove(content);
		}
		// The removed panel's layout goes back to defaults: no pane, left, half, empty bounds.
		layout.SetPendingDock(null, null, DockAlignment.Left, 0.5);
		layout.SetAutoHideDock(false, null, DockAlignment.Left, 0.5);
		layout.SetBounds(System.Drawing.Rectangle.Empty, System.Drawing.Rectangle.Empty, System.Drawing.Rectangle.Empty);
	}

	public DockPane GetPreviousContent(DockPane content)
	{
		// Returns the last panel that is not the given one, or null when the collection holds only
		// that panel or is empty.
		for (int i = base.Count - 1; i >= 0; i--)
		{
			if (base[i] != content)
			{
				return base[i];
			}
		}
		return null;
	}

	private DockPane pane;

	private VisibleNestedPaneCollection helper;
}
