using System;
using System.Drawing;
using System.Runtime.Remoting;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Windows.Forms;
using Special.Drawing;
using Rectangle = Special.Drawing.Rectangle;

namespace Special.Gui
{
	#region Documentation

	/// <summary>
	/// This is main object for the GUI. Every visible object is a glyph.
	/// </summary>
	/// <remarks>
	/// <para>A glyph is an object that has a set bounds, parent and children. Every glyph
	/// provides the means to draw itself onto RenderingSurface. Each input event
	/// is translated into appropriate glyph event and is thrown onto glyph which received it.
	/// There is only one input source for the GUI - this is Input object. Input
	/// class also defines it's own root glyph. The glyph
	/// hierarchy is built from this root glyph: each glyph could be the parent of any other
	/// glyph.</para>
	/// 
	/// <para>Input object does the drawing and input event processing. On glyph painting,
	/// Input object calls Paint(...) method of it's root glyph, which, in turn,
	/// calls Paint(...) on all of It's children, and so on.</para>
	/// 
	/// <para>All input events are thrown into Input object. This object calculates which
	/// glyph should receive this event and calls ReceiveInputEvent(...) for this glyph.
	/// In result, OnEventName(...) method is called on it too. Then the route continues in
	/// backward order: OnChildEventName(...) is called on all parents of our glyph up the
	/// line.</para>
	/// 
	/// <para>Glyph can be seen on screen only when it has Visible property set
	/// to true. When Visible property is set to false, the glyph is completly
	/// ignored in walkthroughs: It doesn't draw itself neither as child nor
	/// as parent, events are not passed into it, etc.</para>
	/// 
	/// <para>Glyph can take mouse input only when it's Enabled property is set
	/// to true. When Enabled property is set to false, the glyph is completly
	/// ignored in mouse event walkthroughs: It doesn't receive the mouse events
	/// directly and doesn't delegate the events to it's parent.</para>
	/// 
	/// <para>Each glyph has it's own ambient properties: Cursor, Theme etc.
	/// The value of ambient properties could be inherited from the parent
	/// if said object doesn't have a value of his own.</para>
	/// 
	/// <para>Glyph could draw it's children inside of its own bounds, or do the clipping
	/// of it's children painting in accordance with their position.
	/// To achive it set SelfClipMode property of RenderingSurface in Glyph's OnPaint
	/// method. This is very important when we do graphical transformations such as
	/// rotation, because parent glyph could receive paint event even when it's
	/// child glyph is rotated far away from it's bounds.</para>
	/// </remarks>
	#endregion
	[Serializable()]
	public class Glyph: IBoundedObject
	{
		#region Constructors and initialization

		/// <summary>
		/// Creates the glyph and sets it's defaults.
		/// </summary>
		public Glyph()
		{
			eventsList = new EventHandlerList();
			children = new GlyphCollection(this);
			privateChildren = new GlyphCollection(this);
			allChildren = new AllChildrenCollection(this);
			// The strategy is created inside the constructor through a virtual call, so an
			// override runs before the subclass's own constructor body. It comes after the
			// children collections, which StandardDispatcher takes as its recipients.
			dispatchingStrategy = CreateDispatchingStrategy();
			if (dispatchingStrategy == null) throw new NullReferenceException("Cannot create dispatching strategy.");

			children.Added += new GlyphEventHandler(children_Added);
			children.Removed += new GlyphEventHandler(children_Removed);
			privateChildren.Added += new GlyphEventHandler(privateChildren_Added);
			privateChildren.Removed += new GlyphEventHandler(privateChildren_Removed);
			childIndex = -1;
			anchor = AnchorStyles.Top | AnchorStyles.Left;
			visible = true;
			enabled = true;
			mouseHovered = false;
			deafToSetVirtualBounds = false;
		}

		#endregion

		#region Dispatching proxies
		private DispatchingStrategy dispatchingStrategy;

		/// <summary>
		/// Gets the dispatching strategy.
		/// </summary>
		/// <value></value>
		protected DispatchingStrategy DispatchingStrategy
		{
			get { return dispatchingStrategy; }
		}

		/// <summary>
		/// Creates the dispatching strategy.
		/// </summary>
		/// <returns></returns>
		protected virtual DispatchingStrategy CreateDispatchingStrategy()
		{
			return new StandardDispatcher(this);
		}

		/// <summary>
		/// Gets the dispatcher.
		/// </summary>
		/// <value></value>
		protected DispatchingStrategy.GlyphMessagesDispatcher Dispatcher
		{
			get
			{
				return dispatchingStrategy.DispatcherInternal;
			}
		}

		internal DispatchingStrategy.GlyphMessagesDispatcher DispatcherInternal
		{
			get { return dispatchingStrategy.DispatcherInternal; }
		}

		/// <summary>
		/// Dispatches the paint.
		/// </summary>
		/// <param name="e">The <see cref="T:Special.Gui.RenderingPaintEventArgs"/> instance containing the event data.</param>
		protected virtual void DispatchPaint(RenderingPaintEventArgs e)
		{
			dispatchingStrategy.DispatcherInternal.DispatchPaint(e);
		}

		/// <summary>
		/// Dispatches the mouse move.
		/// </summary>
		/// <param name="e">The <see cref="T:System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
		protected virtual bool DispatchMouseMove(MouseEventArgs e)
		{
			return dispatchingStrategy.DispatcherInternal.DispatchMouseMove(e);
		}

		/// <summary>
		/// Dispatches the mouse down.
		/// </summary>
		/// <param name="e">The <see cref="T:System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
		protected virtual bool DispatchMouseDown(MouseEventArgs e)
		{
			return dispatchingStrategy.DispatcherInternal.DispatchMouseDown(e);
		}

		/// <summary>
		/// Dispatches the mouse up.
		/// </summary>
		/// <param name="e">The <see cref="T:System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
		protected virtual bool DispatchMouseUp(MouseEventArgs e)
		{
			return dispatchingStrategy.DispatcherInternal.DispatchMouseUp(e);
		}

		/// <summary>
		/// Dispatches the mouse wheel.
		/// </summary>
		/// <param name="e">The <see cref="T:System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
		protected virtual bool DispatchMouseWheel(MouseEventArgs e)
		{
			return dispatchingStrategy.DispatcherInternal.DispatchMouseWheel(e);
		}

		/// <summary>
		/// Dispatches the click.
		/// </summary>
		/// <param name="e">The <see cref="T:System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
		protected virtual bool DispatchClick(MouseEventArgs e)
		{
			return dispatchingStrategy.DispatcherInternal.DispatchClick(e);
		}

		/// <summary>
		/// Dispatches the double click.
		/// </summary>
		/// <param name="e">The <see cref="T:System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
		protected virtual bool DispatchDoubleClick(MouseEventArgs e)
		{
			return dispatchingStrategy.DispatcherInternal.DispatchDoubleClick(e);
		}

		/// <summary>
		/// Dispatches the key press.
		/// </summary>
		/// <param name="e">The <see cref="T:System.Windows.Forms.KeyPressEventArgs"/> instance containing the event data.</param>
		protected virtual bool DispatchKeyPress(KeyPressEventArgs e)
		{
			return dispatchingStrategy.DispatcherInternal.DispatchKeyPress(e);
		}

		/// <summary>
		/// Dispatches the drag over.
		/// </summary>
		/// <param name="e">The <see cref="T:Special.Gui.DragDropEventArgs"/> instance containing the event data.</param>
		protected virtual bool DispatchDragOver(DragDropEventArgs e)
		{
			return dispatchingStrategy.DispatcherInternal.DispatchDragOver(e);
		}

		/// <summary>
		/// Dispatches the drag drop.
		/// </summary>
		/// <param name="e">The <see cref="T:Special.Gui.DragDropEventArgs"/> instance containing the event data.</param>
		protected virtual bool DispatchDragDrop(DragDropEventArgs e)
		{
			return dispatchingStrategy.DispatcherInternal.DispatchDragDrop(e);
		}
		#endregion

		#region Contains mouse
		/// <summary>
		/// Gets a value indicating whether the input contains the mouse.
		/// </summary>
		/// <value>
		/// <c>true</c> if mouse is inside this instance; otherwise, <c>false</c>.
		/// </value>
		[Browsable(false)]
		public bool ContainsMouse
		{
			get { return DispatchingStrategy.ContainsMouse; }
		}
		#endregion

		#region Children collection

		private GlyphCollection children;

		/// <summary>
		/// Collection of child glyphs.
		/// </summary>
		[Browsable(false)]
		public GlyphCollection Children
		{
			get { return children; }
		}

		internal GlyphCollection PublicChildrenInternal
		{
			get { return children; }
		}

		private GlyphCollection privateChildren;

		/// <summary>
		/// Gets the private children collection. Should be used for managing theme's private children.
		/// </summary>
		/// <value></value>
		protected GlyphCollection PrivateChildren
		{
			get { return privateChildren; }
		}

		internal GlyphCollection PrivateChildrenInternal
		{
			get { return privateChildren; }
		}

		private AllChildrenCollection allChildren;

		/// <summary>
		/// Gets the all children collection. First goes private children.
		/// </summary>
		/// <value>All children.</value>
		protected AllChildrenCollection AllChildren
		{
			get { return allChildren; }
		}

		internal AllChildrenCollection AllChildrenInternal
		{
			get { return allChildren; }
		}

		#endregion

		#region Glyph index

		private int childIndex;

		/// <summary>
		/// Index of this glyph relative to it's parent.
		/// </summary>
		public int ChildIndex
		{
			get { return childIndex; }
		}

		/// <summary>
		/// Sets new child index. It will throw an exception if it's attempted to set it when
		/// the Parent is not set.
		/// </summary>
		/// <param name="newIndex">New child index.</param>
		public void SetChildIndex(int newIndex)
		{
			if (parent == null) throw new InvalidOperationException("Cannot set child index because this glyph have no parent.");
			// The index refers to the parent's public children only, with a valid range of 0 to
			// Count-1.
			if (newIndex < 0 || newIndex >= parent.children.Count) throw new ArgumentOutOfRangeException("newIndex", newIndex, string.Format("Value should be in range [0; {0}].", parent.children.Count - 1));
			parent.children.ChangeGlyphIndex(parent.children.IndexOf(this), newIndex);
			Invalidate();
		}

		#endregion

		#region Events

		private static object BoundsChanging_Key = new object();
		private static object BoundsChanged_Key = new object();
		private static object LocationChanged_Key = new object();
		private static object SizeChanged_Key = new object();
		private static object ParentBoundsChanged_Key = new object();
		private static object ParentChanging_Key = new object();
		private static object ParentChanged_Key = new object();
		private static object DockChanged_Key = new object();
		private static object AnchorChanged_Key = new object();
		private static object VisibleChanged_Key = new object();
		private static object CursorProperty_Key = new object();
		private static object CursorChanged_Key = new object();
		private static object EnabledChanged_Key = new object();
		private static DefaultTheme defaultTheme = new DefaultTheme();
		private static object ThemeProperty_Key = new object();
		private static Font defaultFont = new Font("MS Sans Serif", 9);
		private static object FontProperty_Key = new object();
		private static Color defaultBackColor = SystemColors.Control;
		private static object BackColorProperty_Key = new object();
		private static Color defaultForeColor = SystemColors.ControlText;
		private static object ForeColorProperty_Key = new object();
		private static object Paint_Key = new object();
		private static object MouseEnter_Key = new object();
		private static object MouseLeave_Key = new object();
		private static object MouseMove_Key = new object();
		private static object MouseDown_Key = new object();
		private static object MouseUp_Key = new object();
		private static object MouseWheel_Key = new object();
		private static object DragEnter_Key = new object();
		private static object DragOver_Key = new object();
		private static object DragDrop_Key = new object();
		private static object DragLeave_Key = new object();
		private static object GotFocus_Key = new object();
		private static object LostFocus_Key = new object();
		private static object KeyDown_Key = new object();
		private static object KeyUp_Key = new object();
		private static object KeyPress_Key = new object();

		private EventHandlerList eventsList;

		/// <summary>
		/// Gets the collection of event handlers.
		/// </summary>
		/// <value>Events.</value>
		protected EventHandlerList Events
		{ 
			get { return eventsList; }
		}

		#endregion

		#region Ambient properties

		private HybridDictionary ambientProperties;

		/// <summary>
		/// Gets the value of the ambient property having the given key.
		/// </summary>
		/// <param name="ambientPropertyKey">Ambient property key.</param>
		/// <returns>Other glyph's GetPropertyValue or null if not found till input root.</returns>
		protected object GetPropertyValue(object ambientPropertyKey)
		{
			// A value set on this glyph wins. Otherwise the lookup walks up the parents, so one
			// setting near the root applies to the whole subtree until a descendant overrides it.
			if (ambientProperties != null && ambientProperties.Contains(ambientPropertyKey)) return ambientProperties[ambientPropertyKey];
			if (parent != null) return parent.GetPropertyValue(ambientPropertyKey);
			return null;
		}

		/// <summary>
		/// Returns whether current instance contains a value for a key.
		/// </summary>
		/// <returns>true when current instance (not it's parent) have the value for the key; otherwise false.</returns>
		protected bool HavePropertyValue(object ambientPropertyKey)
		{
			if (ambientProperties == null) return false;
			return ambientProperties.Contains(ambientPropertyKey);
		}

		/// <summary>
		/// Sets the glyph property with given key to given value.
		/// </summary>
		/// <param name="ambientPropertyKey">Ambient property key.</param>
		/// <param name="value">Properties value. May be null.</param>
		protected void SetPropertyValue(object ambientPropertyKey, object value)
		{
			// Setting null removes the local value, so the glyph goes back to inheriting from its
			// parent. The dictionary is created only on the first non-null value, to save memory.
			if (value == null)
			{
				if (ambientProperties == null) return;
				ambientProperties.Remove(ambientPropertyKey);
				return;
			}

			if (ambientProperties == null) ambientProperties = new HybridDictionary();
			ambientProperties[ambientPropertyKey] = value;
		}

		#endregion
		
		#region Parent/Child

		/// <summary>
		/// Returns true if possibleChild is really a child of this glyph.
		/// </summary>
		public bool IsChild(Glyph possibleChild)
		{
			if (possibleChild == null) return false;
			foreach (Glyph child in this.allChildren)
			{
				if (child == possibleChild) return true;
			}

			foreach (Glyph child in this.allChildren)
			{
				if (child.IsChild(possibleChild)) return true;
			}

			return false;
		}

		private Glyph parent;

		/// <summary>
		/// Gets or sets parent glyph.
		/// </summary>
		/// <value>Owner.</value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Glyph Parent
		{
			get { return parent; }
			set
			{
				if (parent != value)
				{
					if (value == null)
					{
						// Setting the parent to null goes through the collection's Remove, and its
						// Removed handler clears the parent field and raises the parent events.
						Parent.children.Remove(this);
					}
					else
					{
						value.Children.Add(this);
					}
				}
			}
		}

		private Rectangle bounds;

		#pragma warning disable 1591
		[Browsable(false)]
		public virtual Input Input
		{
			get
			{
				if (parent == null) return null;
				return parent.Input;
			}
		}

		private void ProcessGotInput()
		{
			OnGotInput();
			foreach (Glyph child in allChildren)
			{
				child.ProcessGotInput();
			}
		}
		#pragma warning restore 1591

		/// <summary>
		/// Called when this glyph gains input for the first time. Can be used for initialization of resources, which could not be initialized
		/// at construction. For example text measurement resources could not be instantiated at construction proccess because
		/// we haven't still the input yet.
		/// Input is constructed (and connected to visual) on Init() method of Visual. 
		/// </summary>
		protected virtual void OnGotInput()
		{
		}

		/// <summary>
		/// Returns a value indicating whether the glyph has input.
		/// </summary>
		/// <value><c>true</c> if this instance has input; otherwise, <c>false</c>.</value>
		[Browsable(false)]
		public bool HasInput
		{
			get { return this.Input != null; }
		}

		#pragma warning disable 1591
		internal void AcceptIndexChanged(int newIndex)
		{
			OnIndexChanged(newIndex);
		}

		protected virtual void OnIndexChanged(int newIndex)
		{
			childIndex = newIndex;
		}

		internal bool CanAcceptMouse
		{
			get { return visible && enabled; }
		}

		internal bool CanAcceptDragDrop
		{
			get { return visible && enabled; }
		}

		internal bool CanBeFocused
		{
			get { return MeantToGetFocus && Visible && Enabled; }
		}
		#pragma warning restore 1591
		#endregion

		#region Transformations - point & rectangle

		/// <summary>
		/// Gets a value indicating whether represented item uses transformations. This property is necessary to trivial transformations where
		/// two rectangles may be prooved as the same without full transformation algorithm.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if use transformations; otherwise, <c>false</c>.
		/// </value>
		[Browsable(false)]
		public virtual bool UseTransformations
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Gets point in this glyph coordinate system.
		/// </summary>
		/// <param name="otherGlyph">Other glyph.</param>
		/// <param name="otherGlyphPoint">Point in other glyph's coordinate system.</param>
		public Special.Drawing.Point GetPoint(Glyph otherGlyph, Special.Drawing.Point otherGlyphPoint)
		{
			// A null glyph means the point is treated as being in screen coordinates. The direct
			// parent and child cases avoid a round trip through screen space.
			if (otherGlyph == null) return PointToClient(otherGlyphPoint);
			if (otherGlyph.parent == this) return FromChildPoint(otherGlyph, otherGlyphPoint);
			if (otherGlyph == parent) return FromParentPoint(otherGlyphPoint);
			Special.Drawing.Point screenPoint = otherGlyph.PointToScreen(otherGlyphPoint);
			return PointToClient(screenPoint);
		}

		/// <summary>
		/// Gets point in child coordinate system.
		/// </summary>
		/// <param name="child">Child.</param>
		/// <param name="point">Point.</param>
		public Special.Drawing.Point ToChildPoint(Glyph child, Special.Drawing.Point point)
		{
			if (child == null) throw new ArgumentNullException("child");
			if (child.parent != this) throw new ArgumentException("Given glyph is not a child for current glyph.", "child");
			return ToChildPointImpl(child, point);
		}

		/// <summary>
		/// Returns point in child coordinate system without doing parameters check.
		/// Use this method in overridden rendering for performance.
		/// </summary>
		/// <param name="child">Child. Should be a valid value.</param>
		/// <param name="point">Point in this (not child) coordinate system.</param>
		/// <returns>Point in child coordinate system.</returns>
		protected Special.Drawing.Point ToChildPointImpl(Glyph child, Special.Drawing.Point point)
		{
			return DispatchingStrategy.TranslateToChildPoint(child, point);
		}

		/// <summary>
		/// Gets point in parent coordinate system.
		/// </summary>
		/// <param name="child">Child.</param>
		/// <param name="point">Point in child coordinate system.</param>
		public Special.Drawing.Point FromChildPoint(Glyph child, Special.Drawing.Point point)
		{
			if (child == null) throw new ArgumentNullException("child");
			if (child.parent != this) throw new ArgumentException("Given glyph is not a child for current glyph.", "child");
			return FromChildPointImpl(child, point);
		}

		/// <summary>
		/// Returns point in this coordinate system without doing parameters check.
		/// Use this method in overridden rendering for performance.
		/// </summary>
		/// <param name="child">Child. Should be a valid value.</param>
		/// <param name="point">Point in child coordinate system.</param>
		/// <returns>Point in this coordinate system.</returns>
		protected Special.Drawing.Point FromChildPointImpl(Glyph child, Special.Drawing.Point point)
		{
			return DispatchingStrategy.TranslateFromChildPoint(child, point);
		}

		/// <summary>
		/// Gets the point in parent coordinate system.
		/// </summary>
		/// <param name="point">The point in client coordinate system.</param>
		/// <returns>Point in parent coordinate system.</returns>
		public Special.Drawing.Point ToParentPoint(Special.Drawing.Point point)
		{
			// With no parent, bounds are taken as screen coordinates, so the conversion is a plain
			// offset.
			if (parent == null) return new Special.Drawing.Point(point.X + bounds.X, point.Y + bounds.Y);
			return parent.FromChildPoint(this, point);
		}

		/// <summary>
		/// Gets the point in this glyph's coordinate system.
		/// </summary>
		/// <param name="point">The point in parent coordinate system.</param>
		/// <returns>Point in glyph's coordinate system.</returns>
		public Special.Drawing.Point FromParentPoint(Special.Drawing.Point point)
		{
			if (parent == null) return new Special.Drawing.Point(point.X - bounds.X, point.Y - bounds.Y);
			return parent.ToChildPoint(this, point);
		}

		#endregion

		#region Transformations - rectangle

		/// <summary>
		/// Transforms the child rectangle to parent rectangle.
		/// </summary>
		/// <param name="child">The child.</param>
		/// <param name="rectangle">Child's rectangle.</param>
		/// <returns>Rectangle translated into parent coordinates.</returns>
		public Rectangle FromChildRectangle(Glyph child, Rectangle rectangle)
		{
			if (child == null) throw new ArgumentNullException("child");
			if (child.parent != this) throw new ArgumentException(GuiServices.Resources.GetString("Given glyph is not a child for calling glyph."), "child");
			// With no transformation and no rotation, a plain offset by the child's location is
			// enough. Otherwise all four corners are mapped and their axis-aligned bounding box is
			// returned, which can be larger than the rectangle itself.
			if (!UseTransformations && rotationAngle == 0)
			{
				return new Rectangle(rectangle.X + child.Left, rectangle.Y + child.Top, rectangle.Width, rectangle.Height);
			}

			Special.Drawing.Point left = FromChildPointImpl(child, new Special.Drawing.Point(rectangle.Left, rectangle.Top));
			Special.Drawing.Point right = FromChildPointImpl(child, new Special.Drawing.Point(rectangle.Right, rectangle.Top));
			Special.Drawing.Point leftBottom = FromChildPointImpl(child, new Special.Drawing.Point(rectangle.Left, rectangle.Bottom));
			Special.Drawing.Point rightBottom = FromChildPointImpl(child, new Special.Drawing.Point(rectangle.Right, rectangle.Bottom));
			int x1 = Math.Min(Math.Min(left.X, right.X), Math.Min(leftBottom.X, rightBottom.X));
			int y1 = Math.Min(Math.Min(left.Y, right.Y), Math.Min(leftBottom.Y, rightBottom.Y));
			int x2 = Math.Max(Math.Max(left.X, right.X), Math.Max(leftBottom.X, rightBottom.X));
			int y2 = Math.Max(Math.Max(left.Y, right.Y), Math.Max(leftBottom.Y, rightBottom.Y));
			return new Rectangle(x1, y1, x2 - x1, y2 - y1);
		}

		/// <summary>
		/// Transforms the paretn rectangle to child rectangle.
		/// </summary>
		/// <param name="child">Child.</param>
		/// <param name="rectangle">Paretn's rectangle.</param>
		/// <returns>Rectangle translated into child coordinates.</returns>
		public Rectangle ToChildRectangle(Glyph child, Rectangle rectangle)
		{
			if (child == null) throw new ArgumentNullException("child");
			if (child.parent != this) throw new ArgumentException(GuiServices.Resources.GetString("Given glyph is not a child for calling glyph."), "child");
			// This is the same fast path as FromChildRectangle, applied in reverse. The bounding
			// box of the four mapped corners keeps a rotated child fully covered.
			if (!UseTransformations && rotationAngle == 0)
			{
				return new Rectangle(rectangle.X - child.Left, rectangle.Y - child.Top, rectangle.Width, rectangle.Height);
			}

			Special.Drawing.Point left = ToChildPointImpl(child, new Special.Drawing.Point(rectangle.Left, rectangle.Top));
			Special.Drawing.Point right = ToChildPointImpl(child, new Special.Drawing.Point(rectangle.Right, rectangle.Top));
			Special.Drawing.Point leftBottom = ToChildPointImpl(child, new Special.Drawing.Point(rectangle.Left, rectangle.Bottom));
			Special.Drawing.Point rightBottom = ToChildPointImpl(child, new Special.Drawing.Point(rectangle.Right, rectangle.Bottom));
			int x1 = Math.Min(Math.Min(left.X, right.X), Math.Min(leftBottom.X, rightBottom.X));
			int y1 = Math.Min(Math.Min(left.Y, right.Y), Math.Min(leftBottom.Y, rightBottom.Y));
			int x2 = Math.Max(Math.Max(left.X, right.X), Math.Max(leftBottom.X, rightBottom.X));
			int y2 = Math.Max(Math.Max(left.Y, right.Y), Math.Max(leftBottom.Y, rightBottom.Y));
			return new Rectangle(x1, y1, x2 - x1, y2 - y1);
		}

		/// <summary>
		/// Transforms the rectangle to parent rectangle.
		/// </summary>
		/// <param name="rectangle">Rectangle to transform.</param>
		/// <returns>Parent's rectangle representation.</returns>
		public Rectangle ToParentRectangle(Rectangle rectangle)
		{
			if (parent == null) return new Rectangle(rectangle.X + bounds.X, rectangle.Y + bounds.Y, rectangle.Width, rectangle.Height);
			return parent.FromChildRectangle(this, rectangle);
		}

		/// <summary>
		/// Transforms the parent's rectangle to child's rectangle.
		/// </summary>
		/// <param name="rectangle">Rectangle to transform.</param>
		/// <returns>Child's rectangle representation.</returns>
		public Rectangle FromParentRectangle(Rectangle rectangle)
		{
			if (parent == null) return new Rectangle(rectangle.X - bounds.X, rectangle.Y - bounds.Y, rectangle.Width, rectangle.Height);
			return parent.ToChildRectangle(this, rectangle);
		}
		#endregion

		#region Containment

		/// <summary>
		/// Determines if a point is inside the glyph.
		/// </summary>
		/// <param name="point">Point to test in glyph's coordinates.</param>
		/// <returns>True if the point is inside of the glyph.</returns>
		public virtual bool ContainsPoint(System.Drawing.Point point)
		{
			return ClientRectangle.Contains(point);
		}

		/// <summary>
		/// Determines if a point is inside the glyph.
		/// </summary>
		/// <param name="point">Point in parent coordinate system.</param>
		/// <returns>True if the point is inside of the glyph.</returns>
		public bool ContainsParentPoint(System.Drawing.Point point)
		{
			return ContainsPoint(FromParentPoint(point));
		}

		/// <summary>
		/// Checks if the outer rectangle intersects with inner rectangle.
		/// </summary>
		/// <param name="rectangle">Rectangle in parent coordinate system.</param>
		/// <returns>True if another rectangle has non-zero intersection with the inner rectangle.</returns>
		public virtual bool IntersectsWith(Rectangle rectangle)
		{
			return VirtualBounds.IntersectsWith(rectangle);
		}

		#endregion

		#region Bounds and virtual bounds
		private bool deafToSetVirtualBounds;

		/// <summary>
		/// Gets the client rectangle, that is virtual rectangle of (0, 0, width, height).
		/// </summary>
		/// <value></value>
		[Browsable(false)]
		public Rectangle ClientRectangle
		{
			get { return new Rectangle(0, 0, bounds.Width, bounds.Height); }
		}

		/// <summary>
		/// Gets point in the center of the glyph.
		/// </summary>
		/// <value></value>
		[Browsable(false)]
		public Special.Drawing.Point ClientCenterPoint
		{
			get { return new Special.Drawing.Point(bounds.Width / 2, bounds.Height / 2); }
		}

		/// <summary>
		/// Gets or sets glyph's bounds in parent coordinates.
		/// </summary>
		public Rectangle Bounds
		{
			get { return bounds; }
			set
			{
				if (bounds != value)
				{
					// A BoundsChanging handler that sets Cancel leaves the bounds untouched, and
					// no change events are raised.
					if (!OnBoundsChanging(value)) return;
					bool locationChanged = bounds.Location != value.Location;
					bool sizeChanged = bounds.Size != value.Size;
					Rectangle lastBounds = bounds;
					// The old virtual bounds must be captured before the field changes, because
					// they are derived from the current bounds. Children use them to compute
					// anchor deltas.
					Rectangle lastVirtualBounds = this.VirtualBounds;
					bounds = value;
					OnBoundsChanged(lastBounds, lastVirtualBounds, locationChanged, sizeChanged);
				}
			}
		}
		
		System.Drawing.Rectangle IBoundedObject.Bounds
		{
			get { return bounds; }
			set { Bounds = value; }
		}

		/// <summary>
		/// Gets or sets bounds in parent coordiantes.
		/// </summary>
		[Browsable(false)]
		public Rectangle VirtualBounds
		{
			get { return ToParentRectangle(ClientRectangle); }
			set
			{
				// This guard stops re-entry while the parent applies the new bounds.
				// SetChildVirtualBounds sets Bounds, and the follow-up notifications can route
				// back into this setter.
				if (deafToSetVirtualBounds) return;
				if (this.VirtualBounds != value)
				{
					if (parent != null)
					{
						// The flag is not reset if SetChildVirtualBounds throws, and after that
						// the glyph ignores every later VirtualBounds assignment.
						deafToSetVirtualBounds = true;
						parent.SetChildVirtualBounds(this, value);
						deafToSetVirtualBounds = false;
					}
					else
					{
						Bounds = value;
					}
				}
			}
		}

		/// <summary>
		/// Sets the child virtual bounds.
		/// </summary>
		/// <param name="child">The child.</param>
		/// <param name="virtualBounds">The virtual bounds.</param>
		protected virtual void SetChildVirtualBounds(Glyph child, Rectangle virtualBounds)
		{
			if (child == null) throw new ArgumentNullException("child");
			if (child.parent != this) throw new ArgumentException("Given glyph is not a child for current glyph.", "child");
			// The virtual rectangle is first turned into this child's own coordinates. Its offset
			// is then added to the current location, so the child moves by the difference while
			// taking the new size. Example: with bounds at (10,10), a target whose local origin is
			// (5,0) gives a location of (15,10).
			Rectangle localTarget = child.FromParentRectangle(virtualBounds);
			child.Bounds = new Rectangle(child.Bounds.X + localTarget.X, child.Bounds.Y + localTarget.Y, localTarget.Width, localTarget.Height);
		}

		private bool OnBoundsChanging(System.Drawing.Rectangle nextBounds)
		{
			BoundsChangingEventArgs args = new BoundsChangingEventArgs(nextBounds);
			OnBoundsChanging(args);
			return !args.Cancel;
		}

		/// <summary>
		/// Called when the bounds of the glyph are changing.
		/// </summary>
		/// <param name="e">The <see cref="T:Special.Gui.BoundsChangingEventArgs"/> instance containing the event data.</param>
		protected virtual void OnBoundsChanging(BoundsChangingEventArgs e)
		{
			BoundsChangingEventHandler changing = eventsList[BoundsChanging_Key] as BoundsChangingEventHandler;
			if (changing != null) changing(this, e);
		}

		/// <summary>
		/// Occurs when the bounds are changing.
		/// </summary>
      public event BoundsChangingEventHandler BoundsChanging
		{
			add { eventsList.AddHandler(BoundsChanging_Key, value); }
			remove { eventsList.RemoveHandler(BoundsChanging_Key, value); }
		}

		private void OnBoundsChanged(System.Drawing.Rectangle lastBounds, System.Drawing.Rectangle lastVirtualBounds, bool locationChanged, bool sizeChanged)
		{
			BoundsChangedEventArgs e = new BoundsChangedEventArgs(lastBounds, lastVirtualBounds);
			// Children are re-anchored before this glyph's own BoundsChanged handlers run, so
			// those handlers see the children already laid out.
			if (children.Count > 0)
			{
				for (int i = 0; i < children.Count; i++)
				{
					children[i].AcceptParentBoundsChanged(e);
				}
			}
			OnBoundsChanged(locationChanged, sizeChanged, e);
			// A docked glyph whose size or position changes makes the parent re-run docking, which
			// can override the bounds just set.
			if (parent != null && dock != DockingStyle.None) parent.ArrangeDockedItems();
			if (locationChanged) OnLocationChanged();
			if (sizeChanged) OnSizeChanged();
			// The glyph's own docked children are rearranged after every change, because the
			// client area they divide may have changed size.
			ArrangeDockedItems();
			if (Parent != null) Parent.Invalidate();
		}

		/// <summary>
		/// Called after the bounds of the glyph have changed.
		/// </summary>
		/// <param name="locationChanged">Only the location.</param>
		/// <param name="sizeChanged">Only the size.</param>
		/// <param name="e">The <see cref="T:Special.Gui.BoundsChangedEventArgs"/> instance containing the event data.</param>
		protected virtual void OnBoundsChanged(bool locationChanged, bool sizeChanged, BoundsChangedEventArgs e)
		{
			BoundsChangedEventHandler changed = eventsList[BoundsChanged_Key] as BoundsChangedEventHandler;
			if (changed != null) changed(this, e);
		}

		/// <summary>
		/// Occurs after the bounds are changed.
		/// </summary>
      public event BoundsChangedEventHandler BoundsChanged
		{
			add { eventsList.AddHandler(BoundsChanged_Key, value); }
			remove { eventsList.RemoveHandler(BoundsChanged_Key, value); }
		}
		#endregion

		#region Location

		/// <summary>
		/// Gets or sets the center point of glyph in parent coordinate system.
		/// </summary>
		[Browsable(false)]
		public Special.Drawing.Point CenterPoint
		{
			get { return new Special.Drawing.Point(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2); }
			set { Location = new System.Drawing.Point(value.X - bounds.Width / 2, value.Y - bounds.Height / 2); }
		}

		/// <summary>
		/// Gets virtual center in parent coordinate system.
		/// </summary>
		[Browsable(false)]
		public Special.Drawing.Point VirtualCenterPoint
		{
			get { return ToParentPoint(new Special.Drawing.Point(bounds.Width / 2, bounds.Height / 2)); }
		}

		/// <summary>
		/// Gets or sets the glyph location.
		/// </summary>
		public Special.Drawing.Point Location
		{
			get { return bounds.Location; }
			set
			{
				if (this.Location != value)
				{
					// As with Bounds, a BoundsChanging handler that sets Cancel leaves the location
					// untouched.
					if (!OnBoundsChanging(new Rectangle(value, bounds.Size))) return;
					Rectangle oldBounds = bounds;
					Rectangle oldVirtualBounds = this.VirtualBounds;
					bounds.Location = value;
					OnBoundsChanged(oldBounds, oldVirtualBounds, true, false);
				}
			}
		}

		/// <summary>
		/// Sets the location of this glyph.
		/// </summary>
		/// <param name="x">Left of the glyph.</param>
		/// <param name="y">Top of the glyph.</param>
		public void SetLocation(int x, int y)
		{ 
			Location = new System.Drawing.Point(x, y);
		}

		/// <summary>
		/// Gets or sets the virtual location.
		/// </summary>
		[Browsable(false)]
		public Special.Drawing.Point VirtualLocation
		{
			get { return ToParentPoint(System.Drawing.Point.Empty); }
			set
			{
				Special.Drawing.Point loc = FromParentPoint(value);
				Location = new Special.Drawing.Point(loc.X + bounds.X, loc.Y + bounds.Y);
			}
		}

		/// <summary>
		/// Called when location of this glyph is changed.
		/// </summary>
		protected virtual void OnLocationChanged()
		{
			EventHandler locationChanged = eventsList[LocationChanged_Key] as EventHandler;
			if (locationChanged != null) locationChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Occurs when location changed.
		/// </summary>
      public event EventHandler LocationChanged
		{
			add { eventsList.AddHandler(LocationChanged_Key, value); }
			remove { eventsList.RemoveHandler(LocationChanged_Key, value); }
		}
		#endregion

		#region Rotation

		private System.Drawing.Point rotationCenter;

		/// <summary>
		/// Gets or sets the center of rotation. This point should be in client coordinate space. The
		/// center of rotation is drawn as "+" (5px horizontal length and 5px vertical length).
		/// </summary>
		public System.Drawing.Point RotationCenter
		{
			get { return rotationCenter; }
			set
			{
				if (rotationCenter != value)
				{
					rotationCenter = value;
					OnRotationCenterChanged();
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Called when rotation center is changed.
		/// </summary>
		protected virtual void OnRotationCenterChanged()
		{
		}

		private float rotationAngle;

		/// <summary>
		/// Gets or sets rotation angle in degrees.
		/// </summary>
		public float RotationAngle
		{
			get { return rotationAngle; }
			set
			{
				if (rotationAngle != value)
				{
					rotationAngle = value;
					OnRotationAngleChanged();
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Called when rotation angle has changed.
		/// </summary>
		protected virtual void OnRotationAngleChanged()
		{
		}

		#endregion

		#region Glyph searching

		/// <summary>
		/// Returns current glyph's child at the given position. Searches only among current glyph's child elements.
		/// </summary>
		/// <param name="point">The point in parent coordinate system to check.</param>
		/// <returns>Some child of this glyph or null if not found.</returns>
		public Glyph GetChildAtPoint(Special.Drawing.Point point)
		{
			return GetChildAtPoint(point, false);
		}

		/// <summary>
		/// Returns current glyph's child at the given position.
		/// </summary>
		/// <param name="point">The point in parent coordinate system to check.</param>
		/// <param name="searchPrivateChildren">A value indicating whether search private children too.</param>
		/// <returns>Some child of this glyph or null if not found.</returns>
		protected Glyph GetChildAtPoint(Special.Drawing.Point point, bool searchPrivateChildren)
		{
			if (searchPrivateChildren)
			{
				for (int i = allChildren.Count - 1; i >= 0; i--)
				{
					Glyph child = allChildren[i];
					if (child.visible && child.ContainsParentPoint(point)) return child;
				}
			}
			else
			{
				for (int i = children.Count - 1; i >= 0; i--)
				{
					Glyph child = children[i];
					if (child.visible && child.ContainsParentPoint(point)) return child;
				}
			}

			return null;
		}

		#endregion

		#region Size

		/// <summary>
		/// Gets or sets the size.
		/// </summary>
		public System.Drawing.Size Size
		{
			get { return bounds.Size; }
			set
			{
				if (this.Size != value)
				{
					if (!OnBoundsChanging(new Rectangle(bounds.Location, value))) return;
					Rectangle oldBounds = bounds;
					Rectangle oldVirtualBounds = this.VirtualBounds;
					bounds.Size = value;
					OnBoundsChanged(oldBounds, oldVirtualBounds, false, true);
				}
			}
		}

		/// <summary>
		/// Called when size of this glyph is changed.
		/// </summary>
		protected virtual void OnSizeChanged()
		{
			EventHandler sizeChanged = eventsList[SizeChanged_Key] as EventHandler;
			if (sizeChanged != null) sizeChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Occurs when size changed.
		/// </summary>
      public event EventHandler SizeChanged
		{
			add { eventsList.AddHandler(SizeChanged_Key, value); }
			remove { eventsList.RemoveHandler(SizeChanged_Key, value); }
		}
		#endregion

		#region Parent's bounds changes
		#pragma warning disable 1591
		internal void AcceptParentBoundsChanged(BoundsChangedEventArgs e)
		{
			ArrangeDueToAnchors(e);
			OnParentBoundsChanged(e);
		}
		#pragma warning restore 1591

		/// <summary>
		/// Called when parent's bounds have changed.
		/// </summary>
		protected virtual void OnParentBoundsChanged(BoundsChangedEventArgs e)
		{
			BoundsChangedEventHandler parentBoundsChanged = eventsList[ParentBoundsChanged_Key] as BoundsChangedEventHandler;
			if (parentBoundsChanged != null) parentBoundsChanged(this, e);
		}

		/// <summary>
		/// Occurs when parent's bounds have changed.
		/// </summary>
      public event BoundsChangedEventHandler ParentBoundsChanged
		{
			add { eventsList.AddHandler(ParentBoundsChanged_Key, value); }
			remove { eventsList.RemoveHandler(ParentBoundsChanged_Key, value); }
		}
		#endregion

		#region Parent changing and changed events

		/// <summary>
		/// Called when the parent of the object is changing to another parent. 
		/// </summary>
		/// <param name="newParent">The new parent.</param>
		protected virtual void OnParentChanging(Glyph newParent)
		{
			EventHandler parentChanging = eventsList[ParentChanging_Key] as EventHandler;
			if (parentChanging != null) parentChanging(this, EventArgs.Empty);
		}

		/// <summary>
		/// Occurs when parent of this glyph is changing.
		/// </summary>
      public event EventHandler ParentChanging
		{
			add { eventsList.AddHandler(ParentChanging_Key, value); }
			remove { eventsList.RemoveHandler(ParentChanging_Key, value); }
		}

		/// <summary>
		/// Called when the parent of the object has been changed. 
		/// </summary>
		/// <param name="oldParent">The glyph which was parent for this glyph.</param>
		protected virtual void OnParentChanged(Glyph oldParent)
		{
			EventHandler parentChanged = eventsList[ParentChanged_Key] as EventHandler;
			if (parentChanged != null) parentChanged(this, EventArgs.Empty);

			if (oldParent != null)
			{
				if (oldParent.Input != null)
				{
					// Capture held by the glyph, or by any of its descendants, is cleared on the
					// old Input, so a detached subtree cannot keep capturing the mouse.
					if (oldParent.Input.CurrentCapture == this || IsChild(oldParent.Input.CurrentCapture))
						oldParent.Input.SetCapture(null);
				}
				if (mouseHovered) OnMouseLeave(EventArgs.Empty);
				if (oldParent.Input != null)
				{
					// Hit testing is re-run because the glyph under the pointer may have just been
					// removed.
					oldParent.Input.DispatchMouseTrembling();
					oldParent.Invalidate();
				}
			}

			// OnGotInput runs once for the whole subtree, and only when the glyph goes from having
			// no Input to having one.
			if ((oldParent == null || !oldParent.HasInput) && HasInput) ProcessGotInput();
		}

		/// <summary>
		/// Occurs when parent of this glyph has been changed.
		/// </summary>
      public event EventHandler ParentChanged
		{
			add { eventsList.AddHandler(ParentChanged_Key, value); }
			remove { eventsList.RemoveHandler(ParentChanged_Key, value); }
		}
		#endregion

		#region ParentControl property
		/// <summary>
		/// Gets the control for this glyph.
		/// </summary>
		/// <value></value>
		[Browsable(false)]
		public Control ParentControl
		{
			get
			{
				Glyph p = this.Parent;
				while (p != null)
				{
					if (p is Control) return p as Control;
					p = p.Parent;
				}
				return null;
			}
		}		
		#endregion
		#region Helper properties

		/// <summary>
		/// Gets or sets width.
		/// </summary>
		public int Width
		{
			get { return bounds.Width; }
			set
			{
				if (this.Width != value) this.Size = new System.Drawing.Size(value, bounds.Height);
			}
		}

		/// <summary>
		/// Gets or sets height.
		/// </summary>
		public int Height
		{
			get { return bounds.Height; }
			set
			{
				if (this.Height != value) this.Size = new System.Drawing.Size(bounds.Width, value);
			}
		}

		/// <summary>
		/// Gets or sets left (same as Bounds.Left).
		/// </summary>
		public int Left
		{
			get { return bounds.Left; }
			set
			{
				if (this.Left != value) this.Location = new Special.Drawing.Point(value, bounds.Top);
			}
		}

		/// <summary>
		/// Gets or sets right (same as Bounds.Right).
		/// </summary>
		public int Right
		{
			get { return bounds.Right; }
			set
			{
				if (this.Right != value) this.Size = new System.Drawing.Size(value - bounds.Left, bounds.Height);
			}
		}

		/// <summary>
		/// Gets or sets top (same as Bounds.Top).
		/// </summary>
		public int Top
		{
			get { return bounds.Top; }
			set
			{
				if (this.Top != value) this.Location = new Special.Drawing.Point(bounds.Left, value);
			}
		}
		
		/// <summary>
		/// Gets or sets bottom (same as Bounds.Bottom).
		/// </summary>
		public int Bottom
		{
			get { return bounds.Bottom; }
			set
			{
				if (this.Bottom != value) this.Size = new System.Drawing.Size(bounds.Width, value - bounds.Top);
			}
		}
		#endregion

		#region Docking
		private DockingStyle dock;

		/// <summary>
		/// Gets or sets the value indicating how child items are dock against edges of this bounds.
		/// </summary>
		public DockingStyle Dock
		{
			get { return dock; }
			set
			{
				if (!Enum.IsDefined(typeof(DockingStyle), value)) throw new ArgumentException(String.Format(GuiServices.Resources.GetString("Undefined value of {0} enumeration."), "Special.Gui.DockingStyle"), "Dock");
				if (dock != value)
				{
					dock = value;
					if (parent != null) parent.AcceptChildDockChanged();
					OnDockChanged();
				}
			}
		}

		/// <summary>
		/// Called when dock value has changed.
		/// </summary>
		protected virtual void OnDockChanged()
		{
			EventHandler dockChanged = eventsList[DockChanged_Key] as EventHandler;
			if (dockChanged != null) dockChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Occurs when dock of this glyph is changed.
		/// </summary>
      public event EventHandler DockChanged
		{
			add { eventsList.AddHandler(DockChanged_Key, value); }
			remove { eventsList.RemoveHandler(DockChanged_Key, value); }
		}

		/// <summary>
		/// Called by paretn when dock has changed for it's child.
		/// </summary>
		internal void AcceptChildDockChanged()
		{
			ArrangeDockedItems();
		}

		/// <summary>
		/// Called by parent when child has changed it's visibility.
		/// </summary>
		/// <param name="child">Child.</param>
		internal void AcceptChildVisibilityChanged(Glyph child)
		{
			ArrangeDockedItems();
		}

		/// <summary>
		/// Real arrangement.
		/// </summary>
		private void ArrangeDockedItems()
		{
			// The free area starts as the whole client rectangle and shrinks as each docked child
			// is placed, so child order decides who gets which edge. Example: a 100x80 client with
			// a Top child of height 20 and then a Left child of width 30 gives Top (0,0,100,20)
			// and Left (0,20,30,60).
			System.Drawing.Rectangle rect = ClientRectangle;
			System.Drawing.Rectangle childBounds;
			// Private children are enumerated before public ones, so docked private children take
			// their edge space first and public docked children share what remains.
			foreach (Glyph child in this.allChildren)
			{
				if (!child.visible) continue;
				childBounds = child.VirtualBounds;
				switch (child.dock)
				{
					case DockingStyle.None:
						continue;
					case DockingStyle.Fill:
						// Fill takes whatever area is still free when it is reached, so a Fill
						// child listed before an edge-docked sibling is overlapped by that
						// sibling.
						child.VirtualBounds = rect;
						continue;
					case DockingStyle.Bottom:
						// Bottom keeps the child's current height and pins it to the bottom of the
						// free area. Only the height shrinks because the free area's top edge does
						// not move.
						childBounds = new System.Drawing.Rectangle(rect.Left, rect.Bottom - childBounds.Height, rect.Width, childBounds.Height);
						child.VirtualBounds = childBounds;
						// Heights and widths are subtracted without a floor, so docked children
						// taller or wider than the space left can make the free area negative for
						// the children that follow.
						rect.Height -= childBounds.Height;
						continue;
					case DockingStyle.Left:
						childBounds = new System.Drawing.Rectangle(rect.Left, rect.Top, childBounds.Width, rect.Height);
						child.VirtualBounds = childBounds;
						rect.Width -= childBounds.Width;
						// For Left the free area must also move right, past the child, as well as
						// lose width. Right and Bottom only shrink, because their edge is the far
						// one.
						rect.X = childBounds.Right;
						continue;
					case DockingStyle.Right:
						childBounds = new System.Drawing.Rectangle(rect.Right - childBounds.Width, rect.Top, childBounds.Width, rect.Height);
						child.VirtualBounds = childBounds;
						rect.Width -= childBounds.Width;
						continue;
					case DockingStyle.Top:
						childBounds = new System.Drawing.Rectangle(rect.Left, rect.Top, rect.Width, childBounds.Height);
						child.VirtualBounds = childBounds;
						rect.Height -= childBounds.Height;
						rect.Y = childBounds.Bottom;
						continue;
				}
			}
		}
		#endregion

		#region Anchoring
		private AnchorStyles anchor;

		/// <summary>
		/// Gets or sets the anchor value defining the default parent-dependent layout.
		/// </summary>
		public AnchorStyles Anchor
		{
			get { return anchor; }
			set
			{
				if (anchor != value)
				{
					anchor = value;
					OnAnchorChanged();
				}
			}
		}

		/// <summary>
		/// Called when anchor has changed.
		/// </summary>
		protected virtual void OnAnchorChanged()
		{
			EventHandler anchorChanged = eventsList[AnchorChanged_Key] as EventHandler;
			if (anchorChanged != null) anchorChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Occurs when anchor settings changed.
		/// </summary>
      public event EventHandler AnchorChanged
		{
			add { eventsList.AddHandler(AnchorChanged_Key, value); }
			remove { eventsList.RemoveHandler(AnchorChanged_Key, value); }
		}

		private void ArrangeDueToAnchors(BoundsChangedEventArgs e)
		{
			// The delta is the parent's new size against its old size, so a rotated or
			// transformed parent that only moves gives none.
			int deltaWidth = parent.bounds.Width - e.LastBounds.Width;
			int deltaHeight = parent.bounds.Height - e.LastBounds.Height;
			System.Drawing.Rectangle newBounds = VirtualBounds;
			// OR-ing the flags in and comparing with the original tests that both flags are
			// already set. Anchoring to both sides stretches the child, anchoring to one side
			// shifts or keeps it, and anchoring to neither centres it by moving half the delta.
			// Example: a parent that grows by 40 moves an unanchored child 20 to the right.
			if ((anchor | AnchorStyles.Left | AnchorStyles.Right) == anchor)
			{
				newBounds.Width += deltaWidth;
			}
			else if ((anchor | AnchorStyles.Left) == anchor)
			{
			}
			else if ((anchor | AnchorStyles.Right) == anchor)
			{
				newBounds.X += deltaWidth;
			}
			else
			{
				newBounds.X += deltaWidth / 2;
			}

			if ((anchor | AnchorStyles.Top | AnchorStyles.Bottom) == anchor)
			{
				newBounds.Height += deltaHeight;
			}
			else if ((anchor | AnchorStyles.Top) == anchor)
			{
			}
			else if ((anchor | AnchorStyles.Bottom) == anchor)
			{
				newBounds.Y += deltaHeight;
			}
			else
			{
				newBounds.Y += deltaHeight / 2;
			}

			// Stretching can drive the size negative when the parent shrinks by more than the
			// child's size, so the size is clamped at zero.
			if (newBounds.Width < 0) newBounds.Width = 0;
			if (newBounds.Height < 0) newBounds.Height = 0;
			// This goes through VirtualBounds, so the parent's SetChildVirtualBounds, which may be
			// overridden, decides the final bounds.
			VirtualBounds = newBounds;
		}
		#endregion

		#region Visibility
		private bool visible;

		/// <summary>
		/// Glyph visibility related to parent.
		/// </summary>
		public bool Visible
		{
			get { return visible; }
			set
			{
				if (visible != value)
				{
					visible = value;
					OnVisibleChanged();
					if (this.HasInput) this.Input.DispatchMouseTrembling();
					if (parent != null) parent.AcceptChildVisibilityChanged(this);
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Returns whether the glyph is visible or the parent.
		/// </summary>
		/// <returns>True visible; otherwise, false.</returns>
		public virtual bool IsVisible()
		{
			// This checks the parent's Visible flag only, not the parent's IsVisible, and a glyph
			// with no parent is reported as not visible.
			return visible && parent != null && parent.Visible;
		}

		/// <summary>
		/// Occurs when visibility changes.
		/// </summary>
		public event EventHandler VisibleChanged
		{
			add { eventsList.AddHandler(VisibleChanged_Key, value); }
			remove { eventsList.RemoveHandler(VisibleChanged_Key, value); }
		}

		/// <summary>
		/// Called when visibility changed.
		/// </summary>
		protected virtual void OnVisibleChanged()
		{
			EventHandler visibleChanged = eventsList[VisibleChanged_Key] as EventHandler;
			if (visibleChanged != null) visibleChanged(this, EventArgs.Empty);
			if (children.Count != 0)
			{
				// Only public children get the visibility notification. Private children are not
				// told.
				foreach (Glyph child in children)
				{
					child.OnVisibleChanged();
				}
			}
		}
		#endregion

		#region Cursor
		/// <summary>
		/// Gets or sets current cursor.
		/// </summary>
		public Cursor Cursor
		{
			get 
			{
				object cursor = GetPropertyValue(CursorProperty_Key);
				if (cursor == null) return Cursors.Default;
				return cursor as Cursor;
			}
			set
			{
				if (this.Cursor != value)
				{
					this.SetPropertyValue(CursorProperty_Key, value);
					OnCursorChanged();
					if (this.HasInput) this.Input.DispatchMouseTrembling();
				}
			}
		}

		/// <summary>
		/// Occurs when cursor changes.
		/// </summary>
      public event EventHandler CursorChanged
		{
			add { eventsList.AddHandler(CursorChanged_Key, value); }
			remove { eventsList.RemoveHandler(CursorChanged_Key, value); }
		}

		/// <summary>
		/// Called when cursor changes.
		/// </summary>
		protected virtual void OnCursorChanged()
		{
			EventHandler cursorChanged = eventsList[CursorChanged_Key] as EventHandler;
			if (cursorChanged != null) cursorChanged(this, EventArgs.Empty);
		}
		#endregion

		#region Enabled
		private bool enabled;

		/// <summary>
		/// Gets or sets whether the glyph is enabled.
		/// </summary>
		public bool Enabled
		{
			get
			{
				if (Parent != null && !Parent.Enabled) return false;
				return enabled;
			}
			set
			{
				if (enabled != value)
				{
					enabled = value;
					Invalidate();
					OnEnabledChanged();
				}
			}
		}

		/// <summary>
		/// Occurs when Enabled property changes.
		/// </summary>
      public event EventHandler EnabledChanged
		{
			add { eventsList.AddHandler(EnabledChanged_Key, value); }
			remove { eventsList.RemoveHandler(EnabledChanged_Key, value); }
		}

		/// <summary>
		/// Called when Enabled property changes.
		/// </summary>
		protected virtual void OnEnabledChanged()
		{
			EventHandler enabledChanged = eventsList[EnabledChanged_Key] as EventHandler;
			if (enabledChanged != null) enabledChanged(this, EventArgs.Empty);
			if (children.Count != 0)
			{
				foreach (Glyph child in children)
				{
					child.OnEnabledChanged();
				}
			}
		}
		#endregion

		#region Theming and ambient properties
		/// <summary>
		/// Gets the default theme.
		/// </summary>
		public static Theme DefaultTheme
		{
			get { return defaultTheme; }
		}

		/// <summary>
		/// Gets or sets the theme for this glyph's subtree.
		/// </summary>
		public Theme Theme
		{
			get
			{
				object theme = GetPropertyValue(ThemeProperty_Key);
				if (theme == null) return DefaultTheme;
				return theme as Theme;
			}
			set
			{
				if (this.Theme != value)
				{
					SetPropertyValue(ThemeProperty_Key, value);
					OnThemeChanged();
					// Only direct children that have no theme of their own are notified. Deeper
					// descendants receive no OnThemeChanged unless a child's override passes it
					// on.
					foreach (Glyph child in allChildren)
					{
						if (!child.HavePropertyValue(ThemeProperty_Key)) child.OnThemeChanged();
					}
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Called when theme changes.
		/// </summary>
		protected virtual void OnThemeChanged()
		{
		}

		/// <summary>
		/// Gets the theme painter for this item. Default rendering methods (DrawText) uses this painter too.
		/// </summary>
		/// <value></value>
		protected virtual IThemePainter ThemePainter
		{
			get { return null; }
		}

		/// <summary>
		/// Gets the default font.
		/// </summary>
		public static Font DefaultFont
		{
			get { return defaultFont; }
		}

		/// <summary>
		/// Gets or sets the font for this glyph's subtree.
		/// </summary>
		public Font Font
		{
			get
			{
				object font = GetPropertyValue(FontProperty_Key);
				if (font == null) return DefaultFont;
				return font as Font;
			}
			set
			{
				if (this.Font != value)
				{
					SetPropertyValue(FontProperty_Key, value);
					OnFontChanged();
					foreach (Glyph child in allChildren)
					{
						if (!child.HavePropertyValue(FontProperty_Key)) child.OnFontChanged();
					}
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Called when font has changed.
		/// </summary>
		protected virtual void OnFontChanged()
		{
		}

		/// <summary>
		/// Gets the default background color.
		/// </summary>
		public static Color DefaultBackColor
		{
			get { return defaultBackColor; }
		}

		/// <summary>
		/// Gets or sets background color.
		/// </summary>
		public Color BackColor
		{
			get
			{
				object backColor = GetPropertyValue(BackColorProperty_Key);
				if (backColor == null) return DefaultBackColor;
				return (Color)backColor;
			}
			set
			{
				if (this.BackColor != value)
				{
					SetPropertyValue(BackColorProperty_Key, value);
					OnBackColorChanged();
					foreach (Glyph child in allChildren)
					{
						if (!child.HavePropertyValue(BackColorProperty_Key)) child.OnBackColorChanged();
					}
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Called when background color changed.
		/// </summary>
		protected virtual void OnBackColorChanged()
		{
		}

		/// <summary>
		/// Gets the default foreground color.
		/// </summary>
		public static Color DefaultForeColor
		{
			get { return defaultForeColor; }
		}

		/// <summary>
		/// Gets or sets foreground color.
		/// </summary>
		public Color ForeColor
		{
			get
			{
				object foreColor = GetPropertyValue(ForeColorProperty_Key);
				if (foreColor == null) return DefaultForeColor;
				return (Color)foreColor;
			}
			set
			{
				if (this.ForeColor != value)
				{
					SetPropertyValue(ForeColorProperty_Key, value);
					OnForeColorChanged();
					foreach (Glyph child in allChildren)
					{
						if (!child.HavePropertyValue(ForeColorProperty_Key)) child.OnForeColorChanged();
					}
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Called when foreground color changed.
		/// </summary>
		protected virtual void OnForeColorChanged()
		{
		}

		#endregion

		#region Layering

		/// <summary>
		/// Brings glyph to front (it will be painted on top of other overlapping
		/// glyphs in parent).
		/// </summary>
		public void BringToFront()
		{
			if (parent != null)
			{
				parent.children.MoveToEndOfList(this);
				Invalidate();
			}
		}

		/// <summary>
		/// Sends glyph to the back of parent's overlapping glyphs.
		/// </summary>
		public void SendToBack()
		{
			if (parent != null)
			{
				parent.children.MoveToStartOfList(this);
				Invalidate();
			}
		}
		#endregion

		#region Mouse transparency
		private bool mouseTransparent;

		/// <summary>
		/// Gets or sets mouse transparency. Mouse transparent glyph doesn't
		/// recieve any mouse events.
		/// </summary>
		public virtual bool MouseTransparent
		{
			get { return mouseTransparent; }
			set
			{
				if (mouseTransparent != value) mouseTransparent = value;
			}
		}
		#endregion

		#region Invalidation
		/// <summary>
		/// Invalidates specified rectangle of this glyph.
		/// </summary>
		/// <param name="rect"></param>
		public virtual void Invalidate(System.Drawing.Rectangle rect)
		{
			
			if (Parent != null) Parent.Invalidate(ToParentRectangle(rect));
		}
		
		/// <summary>
		/// Invalidates glyph (the whole visible rectangle).
		/// </summary>
		public virtual void Invalidate()
		{
			if (Parent != null) Parent.Invalidate(ToParentRectangle(ClientRectangle));
		}
		#endregion

		#region Coordinate transformation

		/// <summary>
		/// Converts screen point to client point.
		/// </summary>
		/// <param name="screenPoint"></param>
		public virtual System.Drawing.Point PointToClient(System.Drawing.Point screenPoint)
		{
			// PointToClient and PointToScreen recurse up to the root, so their cost grows with the
			// depth of the tree.
			if (parent == null) return new System.Drawing.Point(screenPoint.X - bounds.X, screenPoint.Y - bounds.Y);
			System.Drawing.Point parentPoint = parent.PointToClient(screenPoint);
			return FromParentPoint(parentPoint);
		}

		/// <summary>
		/// Converts client point to screen point.
		/// </summary>
		/// <param name="clientPoint"></param>
		public virtual System.Drawing.Point PointToScreen(System.Drawing.Point clientPoint)
		{
			if (parent == null) return new System.Drawing.Point(clientPoint.X + bounds.X, clientPoint.Y + bounds.Y);
			System.Drawing.Point parentPoint = ToParentPoint(clientPoint);
			return parent.PointToScreen(parentPoint);
		}
		#endregion

		#region Painting
		/// <summary>
		/// Creates new RenderingSurface for the given glyph and puts intersection of it's and input's bounds
		/// to SurfaceRectangle property.
		/// </summary>
		public virtual RenderingSurface CreateSurface()
		{
			if (Parent == null) throw new InvalidOperationException("Cannot create graphics without due to input not set.");
			return Parent.CreateSurface();
		}

		/// <summary>
		/// General entry point for painting messages
		/// </summary>
		public void ReceivePaint(RenderingPaintEventArgs e)
		{
			// Invisible glyphs skip both their own painting and their children's dispatch.
			if (!visible) return;
			try
			{
				OnPaint(e);
			}
			catch (OverflowException)
			{
			}
			DispatchPaint(e);
		}

		/// <summary>
		/// Called before all of the child glyphs are painted and called when a glyph is required to paint itself.
		/// If glyph is send to it's childrens but do not paint anything it should just not initialize the surface
		/// with CreateSurface(...) method.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnPaint(RenderingPaintEventArgs e)
		{
			Render(e);
			// The surface is rendered after Render and before OnParentPaint is called on each
			// child, then the Paint handlers run last.
			e.Surface.Render();
			foreach (Glyph child in allChildren)
			{
				child.OnParentPaint(e);
			}
			{
				RenderingPaintEventHandler paint = eventsList[Paint_Key] as RenderingPaintEventHandler;
				if (paint != null) paint(this, e);
			}
		}
		#pragma warning restore 1573

		/// <summary>
		/// Called after current glyph was painted.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnParentPaint(RenderingPaintEventArgs e)
		{
		}

		/// <summary>
		/// If specified, called on painting of the glyph after it's children.
		/// </summary>
		#pragma warning disable 1587
      public event RenderingPaintEventHandler Paint
		{
			add { eventsList.AddHandler(Paint_Key, value); }
			remove { eventsList.RemoveHandler(Paint_Key, value); }
		}

      #pragma warning restore 1573

		/// <summary>
		/// Renders this instance.
		/// </summary>
		protected virtual void Render(RenderingPaintEventArgs e)
		{
		}		
		#endregion

		#region Mouse hover
		private bool mouseHovered;

		/// <summary>
		/// Gets a value indicating whether the mouse is hovering currently.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if hovered; otherwise, <c>false</c>.
		/// </value>
		[Browsable(false)]
		public bool MouseHovered
		{
			get { return mouseHovered; }
		}

		/// <summary>
		/// Should return whether ints theme painter doesn't implement the IThemePainter interface.
		/// It is used for validation in OnMouseEnter and OnMouseLeave to request repainting after
		/// hovering status change. Used in non-themed controls (for example block buttons). When you
		/// implement non-themed control and you need to repaint
		/// it on mouse hovering status change set this property to true.
		/// </summary>
		protected virtual bool RepaintOnMouseOver
		{
			get { return false; }
		}

		#pragma warning disable 1591
		internal void ReceiveMouseEnter(MouseEventArgs e)
		{
			// Enter and leave come once per transition: only to a glyph not hovered yet, and
			// only from one that is.
			if (mouseHovered) return;
			if (!visible) return;
			if (!Enabled) return;

			if (HasInput) this.Input.Cursor = Cursor;

			if (RepaintOnMouseOver) Invalidate();

			OnMouseEnter(e);
		}
		#pragma warning restore 1591

		/// <summary>
		/// Occurs when the mouse enters.
		/// </summary>
		#pragma warning disable 1587
      public event EventHandler MouseEnter
		{
			add { eventsList.AddHandler(MouseEnter_Key, value); }
			remove { eventsList.RemoveHandler(MouseEnter_Key, value); }
		}

		#pragma warning restore 1591

      /// <summary>
		/// Called when the mouse enters.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnMouseEnter(EventArgs e)
		{
			mouseHovered = true;
			IThemePainter painter = ThemePainter;
			if (painter != null && painter.RepaintOnHover) Invalidate();
			EventHandler mouseEnter = eventsList[MouseEnter_Key] as EventHandler;
			if (mouseEnter != null) mouseEnter(this, e);
		}

		#pragma warning disable 1591

		internal void ReceiveMouseLeave(MouseEventArgs e)
		{
			if (!mouseHovered) return;
			if (!visible) return;
			if (!Enabled) return;

			if (RepaintOnMouseOver) Invalidate();

			OnMouseLeave(e);
		}
		#pragma warning restore 1591

		/// <summary>
		/// Occurs when the mouse leaves.
		/// </summary>
      public event EventHandler MouseLeave
		{
			add { eventsList.AddHandler(MouseLeave_Key, value); }
			remove { eventsList.RemoveHandler(MouseLeave_Key, value); }
		}

		/// <summary>
		/// Called when the mouse leaves.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnMouseLeave(EventArgs e)
		{
			mouseHovered = false;
			IThemePainter painter = ThemePainter;
			if (painter != null && painter.RepaintOnHover) Invalidate();
			EventHandler mouseLeave = eventsList[MouseLeave_Key] as EventHandler;
			if (mouseLeave != null) mouseLeave(this, e);
		}
		#endregion
		
		#region Mouse methods

		#pragma warning disable 1591
		internal bool ReceiveMouseMove(MouseEventArgs e)
		{
			if (!visible) return false;
			// Disabled glyphs return true, so the event is treated as handled there. Invisible
			// glyphs return false, so it continues elsewhere.
			if (!Enabled) return true;

			if (HasInput) this.Input.Cursor = Cursor;

			OnMouseMove(e);
			// A mouse-transparent glyph still runs its handlers but returns false, so the
			// dispatcher passes the event on.
			return !mouseTransparent;
		}
		#pragma warning restore 1591

		/// <summary>
		/// Occurs when the mouse is moved over the glyph.
		/// </summary>
      public event MouseEventHandler MouseMove
		{
			add { eventsList.AddHandler(MouseMove_Key, value); }
			remove { eventsList.RemoveHandler(MouseMove_Key, value); }
		}

		/// <summary>
		/// Called when the mouse moves over the glyph.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnMouseMove(MouseEventArgs e)
		{
			MouseEventHandler mouseMove = eventsList[MouseMove_Key] as MouseEventHandler;
			if (mouseMove != null) mouseMove(this, e);
		}

		#pragma warning disable 1591

		#region Mouse down

		internal bool ReceiveMouseDown(MouseEventArgs e)
		{
			if (!visible) return false;
			if (!Enabled) return true;

			OnMouseDown(e);
			return !mouseTransparent;
		}
		#pragma warning restore 1591

		/// <summary>
		/// Called when mouse button is pressed while the pointer is in the glyph.
		/// Usually, this method is called for glyph under cursor, not for root glyph.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnMouseDown(MouseEventArgs e)
		{
			// Mouse capture is taken on press and released on mouse up, so the glyph keeps
			// receiving moves while a button is held outside its bounds.
			if (HasInput && !mouseTransparent) this.Input.SetCapture(this);
			if (MeantToGetFocus) this.Focused = true;

			IThemePainter painter = ThemePainter;
			if (painter != null && painter.RepaintOnMouseClicks) Invalidate();

			MouseEventHandler mouseDown = eventsList[MouseDown_Key] as MouseEventHandler;
			if (mouseDown != null) mouseDown(this, e);
		}

		/// <summary>
		/// Occurs when the mouse pointer is over the glyph and a mouse button is pressed.
		/// </summary>
      public event MouseEventHandler MouseDown
		{
			add { eventsList.AddHandler(MouseDown_Key, value); }
			remove { eventsList.RemoveHandler(MouseDown_Key, value); }
		}
		#endregion

		#region Mouse up

		#pragma warning disable 1591
		internal bool ReceiveMouseUp(MouseEventArgs e)
		{
			if (!visible) return false;
			if (!Enabled) return true;
			OnMouseUp(e);
			return !mouseTransparent;
		}
		#pragma warning restore 1591

		/// <summary>
		/// Called when the mouse pointer is over a glyph and a mouse button is released.
		/// Usually, this method is called for glyph under cursor, not for root glyph.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnMouseUp(MouseEventArgs e)
		{
			if (HasInput && !mouseTransparent) this.Input.SetCapture(null);

			IThemePainter painter = ThemePainter;
			if (painter != null && painter.RepaintOnMouseClicks) Invalidate();

			MouseEventHandler mouseUp = eventsList[MouseUp_Key] as MouseEventHandler;
			if (mouseUp != null) mouseUp(this, e);
		}

		/// <summary>
		/// Occurs when the mouse pointer is over a glyph and a mouse button is released.
		/// </summary>
      public event MouseEventHandler MouseUp
		{
			add { eventsList.AddHandler(MouseUp_Key, value); }
			remove { eventsList.RemoveHandler(MouseUp_Key, value); }
		}
		#endregion

		#region Mouse wheel

		#pragma warning disable 1591
		internal bool ReceiveMouseWheel(MouseEventArgs e)
		{
			if (!visible) return false;
			if (!Enabled) return true;

			OnMouseWheel(e);
			return !mouseTransparent;
		}
		#pragma warning restore 1591

		/// <summary>
		/// Occurs when the mouse wheel moves while the glyph has focus.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnMouseWheel(MouseEventArgs e)
		{
			MouseEventHandler mouseWheel = eventsList[MouseWheel_Key] as MouseEventHandler;
			if (mouseWheel != null) mouseWheel(this, e);
		}

		/// <summary>
		/// Occurs when the mouse pointer was over the control and the mouse wheel moved.
		/// </summary>
      public event MouseEventHandler MouseWheel
		{
			add { eventsList.AddHandler(MouseWheel_Key, value); }
			remove { eventsList.RemoveHandler(MouseWheel_Key, value); }
		}

		#pragma warning disable 1591

		#endregion

		#region Click
		internal void ReceivePreviewClick(MouseEventArgs e)
		{
			PreviewClick(e);
		}

		/// <summary>
		/// Called before click event. The glyph under the mouse receives this event first, then (if unchanged)
		/// the parent for it, and so on.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void PreviewClick(MouseEventArgs e)
		{
		}

		internal bool ReceiveClick(MouseEventArgs e)
		{
			if (!visible) return false;
			if (!Enabled) return true;

			// A click focuses the glyph before handlers run, but only if CanBeFocused allows it.
			this.Focused = true;
			OnClick(e);
			return !mouseTransparent;
		}

		/// <summary>
		/// Called when glyph is clicked.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnClick(EventArgs e)
		{
			#pragma warning disable 420
			if (click != null) click(this, e);
			#pragma warning restore 420
		}

		#pragma warning disable 67
		private EventHandler click;

		/// <summary>
		/// Occurs when glyph's container gets clicked.
		/// </summary>
      public event EventHandler Click
		{
			#pragma warning disable 420
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { click += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { click -= value; }
			#pragma warning restore 420
		}
		#pragma warning restore 67
		#endregion
		#region DoubleClick

		#pragma warning disable 1591
		internal void ReceivePreviewDoubleClick(MouseEventArgs e)
		{
			PreviewDoubleClick(e);
		}
		#pragma warning restore 1591

		/// <summary>
		/// Called before double click event.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void PreviewDoubleClick(MouseEventArgs e)
		{
		}

		#pragma warning disable 1591
		internal bool ReceiveDoubleClick(MouseEventArgs e)
		{
			if (!visible) return false;
			if (!Enabled) return true;

			this.Focused = true;
			OnDoubleClick(e);
			return !mouseTransparent;
		}
		#pragma warning restore 1591

		/// <summary>
		/// Called when glyph's container is double-clicked. 
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnDoubleClick(EventArgs e)
		{
			#pragma warning disable 420
			if (doubleClick != null) doubleClick(this, e);
			#pragma warning restore 420
		}

		private EventHandler doubleClick;

		/// <summary>
		/// Occurs when glyph's container is double-clicked.
		/// </summary>
      public event EventHandler DoubleClick
		{
			#pragma warning disable 420
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { doubleClick += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { doubleClick -= value; }
			#pragma warning restore 420
		}
		#endregion
		#endregion

		#region Drag & Drop

		private bool allowDragDrop;

		/// <summary>
		/// If set to true, this glyph may receive drag and drop events. It doesn't handle them, it'only tells the
		/// Input to dispatch events to it, that's it!
		/// </summary>
		public bool AllowDragDrop
		{
			get { return allowDragDrop; }
			set { allowDragDrop = value; }
		}

		private bool dragDropHovered;

		/// <summary>
		/// Gets a value indicating whether the mouse is hovering currently.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if hovered; otherwise, <c>false</c>.
		/// </value>
		[Browsable(false)]
		public bool DragDropHovered
		{
			get { return dragDropHovered; }
		}

		#pragma warning disable 1591
		internal bool ReceiveDragEnter(DragDropEventArgs e)
		{
			// As with the mouse, drag enter and leave come once per transition.
			if (dragDropHovered) return false;
			if (!visible || !Enabled) return false;
			if (mouseTransparent || !allowDragDrop) return false;
			OnDragEnter(e);
			return true;
		}
		#pragma warning restore 1591

		/// <summary>
		/// Called when mouse cursor enters.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnDragEnter(DragDropEventArgs e)
		{
			dragDropHovered = true;
			DragDropEventHandler dragEnter = eventsList[DragEnter_Key] as DragDropEventHandler;
			if (dragEnter != null) dragEnter(this, e);
		}

		/// <summary>
		/// Occurs when mouse cursor enters the glyph.
		/// </summary>
      public event DragDropEventHandler DragEnter
		{
			add { eventsList.AddHandler(DragEnter_Key, value); }
			remove { eventsList.RemoveHandler(DragEnter_Key, value); }
		}

		#pragma warning disable 1591
		internal bool ReceiveDragOver(DragDropEventArgs e)
		{
			if (!visible || !Enabled) return false;
			if (mouseTransparent || !allowDragDrop) return false;
			OnDragOver(e);
			return true;
		}
		#pragma warning restore 1591

		/// <summary>
		/// Called when mouse cursor is moving over the glyph.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnDragOver(DragDropEventArgs e)
		{
			DragDropEventHandler dragOver = eventsList[DragOver_Key] as DragDropEventHandler;
			if (dragOver != null) dragOver(this, e);
		}

		/// <summary>
		/// Occurs when mouse cursor is moving over the glyph (as optimization, it is also called when drag & drop
		/// is initiated).
		/// </summary>
      public event DragDropEventHandler DragOver
		{
			add { eventsList.AddHandler(DragOver_Key, value); }
			remove { eventsList.RemoveHandler(DragOver_Key, value); }
		}

		#pragma warning disable 1591
		internal bool ReceiveDragDrop(DragDropEventArgs e)
		{
			if (!visible || !Enabled) return false;
			if (mouseTransparent || !allowDragDrop) return false;
			OnDragDrop(e);
			return true;
		}
		#pragma warning restore 1591

		/// <summary>
		/// Called when drop happens.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnDragDrop(DragDropEventArgs e)
		{
			// A drop ends the hover with no drag leave, so a later drag enters afresh.
			dragDropHovered = false;
			DragDropEventHandler dragDrop = eventsList[DragDrop_Key] as DragDropEventHandler;
			if (dragDrop != null) dragDrop(this, e);
		}

		/// <summary>
		/// Occurs when drop happens.
		/// </summary>
      public event DragDropEventHandler DragDrop
		{
			add { eventsList.AddHandler(DragDrop_Key, value); }
			remove { eventsList.RemoveHandler(DragDrop_Key, value); }
		}

		#pragma warning disable 1591
		internal bool ReceiveDragLeave(EventArgs e)
		{
			if (!dragDropHovered) return false;
			if (!visible || !Enabled) return false;
			if (mouseTransparent || !allowDragDrop) return false;
			OnDragLeave(e);
			return true;
		}

		#pragma warning restore 1591

		/// <summary>
		/// Socurs when mous cursor leaves.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnDragLeave(EventArgs e)
		{
			dragDropHovered = false;
			EventHandler dragLeave = eventsList[DragLeave_Key] as EventHandler;
			if (dragLeave != null) dragLeave(this, e);
		}

		/// <summary>
		/// Occurs when mouse cursor leaves.
		/// </summary>
      public event EventHandler DragLeave
		{
			add { eventsList.AddHandler(DragLeave_Key, value); }
			remove { eventsList.RemoveHandler(DragLeave_Key, value); }
		}

		#endregion

		#region Focus
		/// <summary>
		/// This property' value is used in Input.CurrentFocused setter. If it is set to false for focused
		/// glyph, new focused is selected in Input.Tabulate method to ensure no focused glyph.
		/// Returns false by default for the base glyph.
		/// </summary>
		[Browsable(false)]
		public virtual bool MeantToGetFocus
		{
			get { return false; }
		}

		private bool containsChildFocus;

		/// <summary>
		/// Gets a value indicating whether this glyph or any child glyph has focus.
		/// </summary>
		/// <value></value>
		[Browsable(false)]
		public bool ContainsChildFocus
		{
			get { return containsChildFocus; }
		}

		internal void SetContainsChildFocus(bool value)
		{
			containsChildFocus = value;
			// The flag is set along the whole ancestor chain, and dropping focus clears it on
			// every ancestor.
			if (parent != null) parent.SetContainsChildFocus(value);
		}

		/// <summary>
		/// Gets or sets whether this glyph has focus.
		/// Only one glyph may possess focus at a time.
		/// </summary>
		[Browsable(false)]
		public bool Focused
		{
			get { return HasInput && this == this.Input.CurrentFocused; }
			set
			{
				// Glyphs that cannot be focused, or that have no Input, ignore the assignment
				// without raising an error.
				if (this.CanBeFocused && HasInput && this.Focused != value)
				{
					if (value) this.Input.CurrentFocused = this;
					else this.Input.CurrentFocused = null;
				}
			}
		}

		internal void OnInput_SetFocus()
		{
			SetContainsChildFocus(true);
			OnGotFocus();
			Invalidate();
		}

		internal void OnInput_DropFocus()
		{
			SetContainsChildFocus(false);
			OnLostFocus();
			Invalidate();
		}

		/// <summary>
		/// Called when glyph gets focus.
		/// </summary>
		protected virtual void OnGotFocus()
		{
			EventHandler gotFocus = eventsList[GotFocus_Key] as EventHandler;
			if (gotFocus != null) gotFocus(this, EventArgs.Empty);
		}

		/// <summary>
		/// Occurs when glyph gets focus.
		/// </summary>
      public event EventHandler GotFocus
		{
			add { eventsList.AddHandler(GotFocus_Key, value); }
			remove { eventsList.RemoveHandler(GotFocus_Key, value); }
		}

		/// <summary>
		/// Called when glyph looses focus.
		/// </summary>
		protected virtual void OnLostFocus()
		{
			EventHandler lostFocus = eventsList[LostFocus_Key] as EventHandler;
			if (lostFocus != null) lostFocus(this, EventArgs.Empty);
		}

		/// <summary>
		/// Occurs when glyph looses focus.
		/// </summary>
      public event EventHandler LostFocus
		{
			add { eventsList.AddHandler(LostFocus_Key, value); }
			remove { eventsList.RemoveHandler(LostFocus_Key, value); }
		}

		/// <summary>
		/// Gets a value indicating whether ContainsChildFocus or Focused equals true.
		/// </summary>
		/// <value>
		/// <c>true</c> if [contains focus]; otherwise, <c>false</c>.
		/// </value>
		[Browsable(false)]
		public bool ContainsFocus
		{
			get { return this.Focused || ContainsChildFocus; }
		}		
		#endregion

		#region Keyboard methods
		private bool keyTransparent;

		/// <summary>
		/// Gets or sets key transparency. Key transparent glyph doesn't recieve any key events.
		/// </summary>
		public virtual bool KeyTransparent
		{
			get { return keyTransparent; }
			set { keyTransparent = value; }
		}

		#region Key down

		#pragma warning disable 1591
		internal bool ReceiveKeyDown(KeyEventArgs e)
		{
			// Disabled glyphs skip their handlers but still report the key as handled unless they
			// are key-transparent.
			if (!enabled) return !keyTransparent;
		
			OnKeyDown(e);
			return !keyTransparent;
		}
		#pragma warning restore 1591

		/// <summary>
		/// Occurs when a key is pressed while the glyph has focus.
		/// </summary>
      public event KeyEventHandler KeyDown
		{
			add { eventsList.AddHandler(KeyDown_Key, value); }
			remove { eventsList.RemoveHandler(KeyDown_Key, value); }
		}

		/// <summary>
		/// Called when a key is pressed while the glyph has focus.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnKeyDown(KeyEventArgs e)
		{
			KeyEventHandler keyDown = eventsList[KeyDown_Key] as KeyEventHandler;
			if (keyDown != null) keyDown(this, e);
		}
		#endregion

		#region Key up
		#pragma warning disable 1591
		internal bool ReceiveKeyUp(KeyEventArgs e)
		{
			if (!enabled) return !keyTransparent;

			// Tab moves focus on key up, before the KeyUp handlers run.
			if (Focused && e.KeyCode == Keys.Tab && HasInput)
			{
				this.Input.TabulateToNext();
			}

			OnKeyUp(e);
			return !keyTransparent;
		}
		#pragma warning restore 1591

		/// <summary>
		/// Occurs when a key is released while the glyph has focus.
		/// </summary>
      public event KeyEventHandler KeyUp
		{
			add { eventsList.AddHandler(KeyUp_Key, value); }
			remove { eventsList.RemoveHandler(KeyUp_Key, value); }
		}

		/// <summary>
		/// Called when a key is released while the glyph has focus.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnKeyUp(KeyEventArgs e)
		{
			KeyEventHandler keyUp = eventsList[KeyUp_Key] as KeyEventHandler;
			if (keyUp != null) keyUp(this, e);
		}
		#endregion

		#region Key press
		/// <summary>
		/// Called when a character, space, or backspace key is pressed while the glyph has focus.
		/// This should be overriden for user intreaction handling. Only when this method returns true
		/// the event will be dispatched up or down the hierarchy chain. This helps handling the KeyPress event
		/// only in direct focus glyph.
		/// Note that KeyPress is not always fired, for example, when the arrow key is pressed.
		/// Base version always returns true.
		/// </summary>
		/// <param name="e"></param>
		protected virtual bool PreviewKeyPress(KeyPressEventArgs e)
		{
			return true;
		}

		#pragma warning disable 1591
		internal bool ReceiveKeyPress(KeyPressEventArgs e)
		{
			if (!enabled) return !keyTransparent;

			// An override of PreviewKeyPress that returns false keeps the key press from OnKeyPress.
			if (!PreviewKeyPress(e)) return false;

			OnKeyPress(e);
			return true;
		}
		#pragma warning restore 1591

		/// <summary>
		/// Called when a character, space, or backspace key is pressed while the glyph has focus.
		/// Note that KeyPress is not always fired, for example, when the arrow key is pressed.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnKeyPress(KeyPressEventArgs e)
		{
			KeyPressEventHandler keyPress = eventsList[KeyPress_Key] as KeyPressEventHandler;
			if (keyPress != null) keyPress(this, e);
		}

		/// <summary>
		/// Occurs when a character, space, or backspace key is pressed while the glyph has focus.
		/// Note that KeyPress is not always fired, for example, when the arrow key is pressed.
		/// </summary>
      public event KeyPressEventHandler KeyPress
		{
			add { eventsList.AddHandler(KeyPress_Key, value); }
			remove { eventsList.RemoveHandler(KeyPress_Key, value); }
		}
		#endregion
		#endregion

		#region Child change events

		private void ProcessGlyphAdded(GlyphEventArgs e)
		{
			// Adding a glyph that already has another parent removes it there first, so a glyph is
			// only ever in one collection at a time. Re-adding to the same parent does nothing
			// here.
			if (e.Glyph.parent != this)
			{
				// The glyph leaves whichever list of its old parent holds it, public or private.
				if (e.Glyph.parent != null && e.Glyph.parent.children.Contains(e.Glyph)) e.Glyph.parent.Children.Remove(e.Glyph);
				if (e.Glyph.parent != null) e.Glyph.parent.privateChildren.Remove(e.Glyph);
				e.Glyph.OnParentChanging(this);
				Glyph oldParent = e.Glyph.parent;
				e.Glyph.parent = this;
				e.Glyph.childIndex = e.Index;
				e.Glyph.OnParentChanged(oldParent);
				Invalidate();
			}
		}

		private void children_Added(object sender, GlyphEventArgs e)
		{
			ProcessGlyphAdded(e);
			OnGlyphAdded(e);
			ArrangeDockedItems();
		}

		/// <summary>
		/// Called when a glyph has been added onto Glyphs collection.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnGlyphAdded(GlyphEventArgs e)
		{
		}

		private void ProcessGlyphRemoved(GlyphEventArgs e)
		{
			e.Glyph.OnParentChanging(null);
			e.Glyph.parent = null;
			e.Glyph.childIndex = -1;
			e.Glyph.OnParentChanged(this);
		}

		private void children_Removed(object sender, GlyphEventArgs e)
		{
			ProcessGlyphRemoved(e);
			OnGlyphRemoved(e);
			ArrangeDockedItems();
			Invalidate();
		}

		/// <summary>
		/// Called after a glyph has been removed from the Glyphs collection.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnGlyphRemoved(GlyphEventArgs e)
		{
		}

		private void privateChildren_Added(object sender, GlyphEventArgs e)
		{
			ProcessGlyphAdded(e);
			OnPrivateGlyphAdded(e);
			ArrangeDockedItems();
		}

		/// <summary>
		/// Called when a private glyph has been added onto PrivateGlyphs collection.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnPrivateGlyphAdded(GlyphEventArgs e)
		{
		}

		private void privateChildren_Removed(object sender, GlyphEventArgs e)
		{
			ProcessGlyphRemoved(e);
			OnPrivateGlyphRemoved(e);
			Invalidate();
			ArrangeDockedItems();
		}

		/// <summary>
		/// Called after a private glyph has been removed from the PrivateGlyphs collection.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnPrivateGlyphRemoved(GlyphEventArgs e)
		{
		}
		#endregion
		#region IBoundedObject Members

		bool IBoundedObject.FixedSize
		{
			get { return false; }
		}

		#endregion

		#region Nested classes for children collections

		/// <summary>
		/// Readonly IGlyphCollection that reflects the state of two parent collections: Children and PrivateChildren. First, Children goes, then
		/// PrivateChildren.
		/// </summary>
		public class AllChildrenCollection : IGlyphCollection
		{
			private Glyph glyph;
			internal AllChildrenCollection(Glyph glyph)
			{
				this.glyph = glyph;
			}

			/// <summary>
			/// Gets the <see cref="T:Special.Gui.Glyph"/> at the specified index. First, Children collection is used, then PrivateChildren.
			/// </summary>
			public Glyph this[int index]
			{
				get
				{
					// The index counts private children first and public children after them. This
					// matches the enumerator but not the class summary.
					if (index >= glyph.privateChildren.Count) return glyph.children[index - glyph.privateChildren.Count];
					return glyph.privateChildren[index];
				}
			}

			/// <summary>
			/// Determines whether the specified glyph is in the glyph collection.
			/// </summary>
			/// <param name="glyph">The glyph to locate in the glyph collection.</param>
			/// <returns>True if the glyph exists in one of glyph's collections.</returns>
			public bool Contains(Glyph glyph)
			{
				return this.glyph.children.Contains(glyph) || this.glyph.privateChildren.Contains(glyph);
			}

			/// <summary>
			/// Returns the index of a glyph in the glyph collection.
			/// </summary>
			/// <param name="glyph">The glyph to locate in the glyph collection.</param>
			/// <returns>The index of the glyph of interest.</returns>
			public int IndexOf(Glyph glyph)
			{
				int index = this.glyph.children.IndexOf(glyph);
				if (index == -1) return this.glyph.privateChildren.IndexOf(glyph);
				return index + this.glyph.privateChildren.Count;
			}

			/// <summary>
			/// Gets a value indicating whether access to the collection is synchronized.
			/// </summary>
			public bool IsSynchronized
			{
				get { return false; }
			}

			/// <summary>
			/// Gets the number of Glyphs contained in the GlyphCollection
			/// </summary>
			public int Count
			{
				get
				{
					return glyph.children.Count + glyph.privateChildren.Count;
				}
			}

			/// <summary>
			/// Not supported.
			/// </summary>
			public void CopyTo(Array array, int index)
			{
				throw new NotSupportedException("CopyTo not supported for AllChildrenCollection.");
			}

			/// <summary>
			/// Gets an object that can be used to synchronize access to the collection.
			/// </summary>
			public object SyncRoot
			{
				get { return glyph.children; }
			}

			/// <summary>
			/// Returns an enumerator that can iterate through the glyph collection.
			/// </summary>
			/// <returns>AllChildrenCollectionEnumerator.</returns>
			public System.Collections.IEnumerator GetEnumerator()
			{
				return new AllChildrenCollectionEnumerator(glyph);
			}

			private class AllChildrenCollectionEnumerator: System.Collections.IEnumerator
			{
				private Glyph glyph;
				private bool secondPass;
				private System.Collections.IEnumerator currentEnumerator;

				internal AllChildrenCollectionEnumerator(Glyph glyph)
				{
					this.glyph = glyph;
					Reset();
				}

				public void Reset()
				{
					secondPass = false;
					currentEnumerator = this.glyph.privateChildren.GetEnumerator();
				}

				public object Current
				{
					get { return currentEnumerator.Current; }
				}

				public bool MoveNext()
				{
					if (currentEnumerator.MoveNext()) return true;
					// The enumerator runs through private children first, then switches once to
					// public children. Reset starts over from the private list.
					if (secondPass) return false;
					currentEnumerator = this.glyph.children.GetEnumerator();
					secondPass = true;
					return currentEnumerator.MoveNext();
				}
			}

			#region IGlyphCollection Members

			private GlyphReadonlyCollection fixedView;

			/// <summary>
			/// Gets the fixed view of the collection - that is the readonly collection, access to it's items will remain
			/// the same, but they do not allow changing the underlying collection.
			/// </summary>
			/// <value>The fixed view.</value>
			public IGlyphCollection FixedView
			{
				get
				{
					if (fixedView == null) fixedView = new GlyphReadonlyCollection(this);
					return fixedView;
				}
			}

			#endregion			
		}

		#endregion
	}
}
