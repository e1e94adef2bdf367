/*
 * A tool box control that stacks group glyphs from top to bottom, each docked to the top and
 * shrunk to its header, and lets the selected group grow into the height left over. The Groups
 * collection drives the layout. Inserting or removing a group adds or removes its glyph among the
 * private children, hooks or unhooks its click handler, and restacks the groups. Clicking a group
 * header selects that group, and every resize restacks so the selected group keeps filling the
 * spare space.
 */
using System;
using System.Collections;
using System.Drawing;

namespace Special.Gui
{
	public class ToolBox : Control
	{
		private ToolBoxGroups groups;
		private ToolBoxGroup selectedGroup = null;
		
		public ToolBox()
		{
			groups = new ToolBoxGroups(this);
			MouseTransparent = false;
		}

		public ToolBoxGroups Groups
		{
			get { return groups; }
		}

		#region Arranging glyphes

		/// <summary>
		/// Example: a height of 200 and three groups with 22-pixel headers give headersHeight 66,
		/// so the selected group gets 200 - 66 + 22 = 156: its header plus all the spare space.
		/// </summary>
		protected internal void ArrangeGroups()
		{
			int headersHeight = 0;

			// Every private child must be a group glyph, because the loop casts each one.
			foreach (ToolBoxGroupGlyph group in PrivateChildren)
			{
				group.Dock = DockingStyle.Top;
				group.Height = group.HeaderHeight;
				headersHeight += group.Height;
			}

			if (selectedGroup != null)
				selectedGroup.GroupGlyphInternal.Height = Height - headersHeight + selectedGroup.GroupGlyphInternal.HeaderHeight;
		}

		private void AddGroup(ToolBoxGroup group)
		{
			PrivateChildren.Add(group.GroupGlyphInternal);
			// RemoveGroup unsubscribes with a new delegate for the same target and method, which
			// compares equal to this one and so removes it.
			group.GroupGlyphInternal.Click += new EventHandler(GroupGlyphInternal_Click);
			ArrangeGroups();
		}

		/// <summary>
		/// A removed selected group is no longer selected, and the remaining groups are stacked
		/// again.
		/// </summary>
		private void RemoveGroup(ToolBoxGroup group)
		{
			group.GroupGlyphInternal.Click -= new EventHandler(GroupGlyphInternal_Click);
			PrivateChildren.Remove(group.GroupGlyphInternal);
			if (selectedGroup == group) selectedGroup = null;
			ArrangeGroups();
		}

		#endregion

		#region Selected groups support

		public ToolBoxGroup SelectedGroup
		{
			get { return selectedGroup; }
			set
			{
				if (selectedGroup != value)
				{
					selectedGroup = value;
					OnSelectedGroupChanged();
				}
			}
		}

		protected void OnSelectedGroupChanged()
		{
			if (selectedGroup != null) selectedGroup.GroupGlyphInternal.Invalidate();
			ArrangeGroups();
		}

		protected override void OnSizeChanged()
		{
			base.OnSizeChanged();
			ArrangeGroups();
		}

		private void GroupGlyphInternal_Click(object sender, EventArgs e)
		{
			// The sender is always a group glyph, since only group glyphs get this handler.
			SelectedGroup = (sender as ToolBoxGroupGlyph).ToolBoxGroup;
		}

		#endregion

		#region Rendering

		protected override void Render(RenderingPaintEventArgs e)
		{
			e.Surface.FillRectangle(new Special.Drawing.Brush(BackColor), ClientRectangle);
		}

		#endregion

		public class ToolBoxGroups : CollectionBase
		{
			ToolBox toolbox;

			internal ToolBoxGroups(ToolBox toolbox)
			{
				this.toolbox = toolbox;
			}

			/// <summary>
			/// Runs after the group is in the list, so the tool box changes only once the insert
			/// has succeeded.
			/// </summary>
			protected override void OnInsertComplete(int index, object value)
			{
				ToolBoxGroup toolboxGroup = value as ToolBoxGroup;
				toolbox.AddGroup(toolboxGroup);
				base.OnInsertComplete(index, value);
			}

			protected override void OnRemoveComplete(int index, object value)
			{
				ToolBoxGroup toolboxGroup = value as ToolBoxGroup;
				toolbox.RemoveGroup(toolboxGroup);
				base.OnRemoveComplete(index, value);
			}

			protected override void OnClear()
			{
				// Each group leaves through RemoveGroup, so its click handler goes and a selected
				// group is no longer selected.
				foreach (ToolBoxGroup toolboxGroup in List)
					toolbox.RemoveGroup(toolboxGroup);
				base.OnClear();
			}

			/// <summary>
			/// Drops any private children still left after OnClear has removed each group.
			/// </summary>
			protected override void OnClearComplete()
			{
				toolbox.PrivateChildren.Clear();
				base.OnClearComplete();
			}

			public int Add(ToolBoxGroup group)
			{
				return List.Add(group);
			}

			public void Remove(ToolBoxGroup group)
			{
				List.Remove(group);
			}

			public bool IsSynchronized
			{
				get { return false;  }
			}

			public void CopyTo(Array array, int index)
			{
				((ICollection)List).CopyTo(array, index);
			}

			public ToolBoxGroup this[int index]
			{
				get { return List[index] as ToolBoxGroup; }
			}

			/// <summary>
			/// Linear search by title. When titles repeat, the first match wins; when none matches,
			/// null is returned.
			/// </summary>
			public ToolBoxGroup this[string title]
			{
				get
				{
					foreach (ToolBoxGroup group in List)
						if (group.Title == title) return group;
					return null;
				}
			}
		}

	}
}
