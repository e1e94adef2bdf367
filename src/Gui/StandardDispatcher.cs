using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

using Special.Drawing;

using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;
using Region = System.Drawing.Region;


namespace Special.Gui
{
	/// <summary>
	/// Classical standard glyph dispatching strategy.
	/// </summary>
	public class StandardDispatcher : DispatchingStrategy
	{
		/// <summary>
		/// The glyph whose events this dispatcher routes; the constructors never let it be null.
		/// </summary>
		private Glyph ownerGlyph;
		/// <summary>
		/// Children that receive dispatched events, kept in paint order so the last entry is the
		/// topmost for hit testing.
		/// </summary>
		private IGlyphCollection recepientGlyphs;
		/// <summary>
		/// Tracks whether the mouse (or a drag) was inside the owner on the previous move, so enter
		/// and leave fire once per transition rather than on every move.
		/// </summary>
		private bool containsMouse = false;

		/// <summary>
		/// Initializes a new instance of the <see cref="StandardDispatcher"/> class to the
		/// specified owner glyph. The <see cref="Glyph.AllChildrenInternal"/> collection will be
		/// used as a recepient for all dispatching events.
		/// </summary>
		/// <param name="ownerGlyph">
		/// The owner glyph for the dispatcher.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// Thrown when <paramref name="ownerGlyph"/> is a <see langword="null"/> reference.
		/// </exception>
		public StandardDispatcher(Glyph ownerGlyph) {
			if (ownerGlyph==null) {
				throw new ArgumentNullException("ownerGlyph");
			}
			this.ownerGlyph = ownerGlyph;
			// The owner's full child list becomes the default recipient set.
			this.recepientGlyphs = ownerGlyph.AllChildrenInternal;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="StandardDispatcher"/> class to the
		/// specified owner glyph and children collection.
		/// </summary>
		/// <param name="ownerGlyph">
		/// The owner glyph for the dispatcher.
		/// </param>
		/// <param name="recepientGlyphs">
		/// The collection of <see cref="Glyph"/> instances that are dispatching recepients.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// Thrown when either <paramref name="ownerGlyph"/> or <paramref name="recepientGlyphs"/>
		/// is a <see langword="null"/> reference.
		/// </exception>
		public StandardDispatcher(Glyph ownerGlyph, IGlyphCollection recepientGlyphs) {
			if (ownerGlyph==null) {
				throw new ArgumentNullException("ownerGlyph");
			}
			if (recepientGlyphs==null) {
				throw new ArgumentNullException("recepientGlyphs");
			}
			this.ownerGlyph = ownerGlyph;
			this.recepientGlyphs = recepientGlyphs;
		}

		/// <inheritdoc/>
		public override Glyph OwnerGlyph {
			get { return ownerGlyph; }
		}

		/// <summary>
		/// Gets the collection of recepient glyphs.
		/// </summary>
		protected IGlyphCollection RecepientGlyphs {
			get { return recepientGlyphs; }
		}

		/// <inheritdoc/>
		public override bool ContainsMouse {
			// A glyph that cannot accept the mouse never reports containing it, even when the flag
			// was left set.
			get { return ownerGlyph.CanAcceptMouse && containsMouse; }
		}

		/// <inheritdoc/>
		public override Special.Drawing.Point TranslateToChildPoint(Glyph child, Special.Drawing.Point point) {

			if (child==null) {
				throw new ArgumentNullException("child");
			}

			if (child.Parent!=ownerGlyph) {
				throw new ArgumentException("Given child glyph parent " +
					"differs from this dispatcher owner glyph.", "child");
			}

			// Rotation is applied before the offset is removed, and TranslateFromChildPoint undoes
			// the same two steps in reverse order, so the two methods stay inverses only while
			// that order is kept.
			if (child.RotationAngle!=0) {
				point.RotateAt(child.RotationCenter,child.RotationAngle);
			}

			// Example: a point at (50,40) over a child at Left 10, Top 15 becomes (40,25) in the
			// child's own coordinates.
			Special.Drawing.Point localPoint =
				new Special.Drawing.Point(point.X - child.Left,point.Y - child.Top);

			return localPoint;
		}

		/// <inheritdoc/>
		public override Special.Drawing.Point TranslateFromChildPoint(Glyph child, Special.Drawing.Point point) {
			
			if (child==null) {
				throw new ArgumentNullException("child");
			}

			if (child.Parent!=ownerGlyph) {
				throw new ArgumentException("Given child glyph parent " +
					"differs from this dispatcher owner glyph.", "child");
			}

			// The offset is added back first, then the rotation is undone with the negated angle,
			// mirroring TranslateToChildPoint.
			Special.Drawing.Point parentPoint =
				new Special.Drawing.Point(point.X + child.Left,point.Y + child.Top);

			if (child.RotationAngle!=0) {
				parentPoint.RotateAt(child.RotationCenter,-child.RotationAngle);
			}

			return parentPoint;
		}

		/// <inheritdoc/>
		/// <remarks>
		/// <para>Method paints only the children that are within the clipping rectangle.</para>
		/// <para>If <see cref="Glyph.UseTransformations"/> flag is false, the method
		/// uses a default behaviour of translating the surface origin and making sure
		/// that after painting all the child glyphs, the translation is reset to its initial
		/// values.</para> 
		/// <para>If <see cref="Glyph.UseTransformations"/> flag is true, the method translates
		/// the surface origin to the rotation center, rotates the surface to
		/// the <see cref="Glyph.RotationAngle"/> and then translates the surface origin to
		/// have it in the child glyph's upper-left corner. Thus, the children
		/// will be rendered as if they were not rotated, yet rotated together with their parent.</para>
		/// </remarks>
		protected override void DispatchPaint(RenderingPaintEventArgs e) {

			// With no children there is nothing to paint, and the clip is never cloned.
			if (RecepientGlyphs.Count==0) return;

			// We clone the clip region here to make sure it won't affect
			// future rendering by setting it's properties to child glyphs rendering.
			System.Drawing.Region origClip = e.Surface.Clip.Clone();

			// Children are painted in ascending order, so later entries are drawn over earlier
			// ones.
			for (int i = 0; i < RecepientGlyphs.Count; i++) {
				Glyph glyph = RecepientGlyphs[i];
				// This is pure optimization, that might not work at all.
				if (e.ClipRectangle.Contains(glyph.Bounds) || 
					e.ClipRectangle.IntersectsWith(glyph.Bounds)) 
				{
					// Each child is clipped to its own bounds inside the original clip, and the
					// region is disposed after the child paints.
					Region clipRegion = new Region(glyph.Bounds);
					clipRegion.Intersect(origClip);
					DispatchPaint(glyph,clipRegion,e);
					clipRegion.Dispose();
				}

			}

			// The cloned clip is disposed once every child has painted.
			origClip.Dispose();
		}

		/// <summary>
		/// Dispatches paint event to a child glyph inside "Paint" method.
		/// </summary>
		/// <inheritdoc cref="StandardDispatcher.DispatchPaint"/>
		protected virtual void DispatchPaint(Glyph glyph,
			Region clipRegion, RenderingPaintEventArgs e) {
			
			RenderingSurface surface = e.Surface;
			
			// A clip with no area means the child is not visible, so the surface transform is
			// never touched.
			if (surface.GetRegionBounds(clipRegion).IsEmpty) return;

			// The clip is moved into the child's coordinate space to match the translated origin
			// set below.
			clipRegion.Translate(-glyph.Bounds.X,-glyph.Bounds.Y);
			
			if (!ownerGlyph.UseTransformations || 
				glyph.RotationAngle==0) {
				
				// The translation is undone after painting, so the surface goes back to the
				// owner's origin for the next sibling.
				surface.TranslateTransform(glyph.Bounds.X,glyph.Bounds.Y);
				surface.SetClip(clipRegion);
				
				glyph.ReceivePaint(new RenderingPaintEventArgs(surface,
					Rectangle.Truncate(surface.GetRegionBounds(clipRegion))));
				
				surface.TranslateTransform(-glyph.Bounds.X,-glyph.Bounds.Y);
				
			}
			else {
				
				// The surface is moved to the rotation center, rotated, then moved to the child's
				// corner; the final block reverses these three steps in the opposite order so the
				// owner's transform is restored exactly.
				surface.TranslateTransform(glyph.RotationCenter.X, 
					glyph.RotationCenter.Y);				
				surface.RotateTransform(-glyph.RotationAngle);
				surface.TranslateTransform(
					-glyph.RotationCenter.X + glyph.Bounds.X,
					-glyph.RotationCenter.Y + glyph.Bounds.Y);

				// The clipping region would be transformed together with the surface,
				// and regions can not be transformed, so the clip is reset here.
				surface.ResetClip();

				// With the clip reset, the child is told its whole area is visible.
				glyph.ReceivePaint(new RenderingPaintEventArgs(surface,
					Special.Drawing.Rectangle.Infinite));

				surface.TranslateTransform(glyph.RotationCenter.X - glyph.Bounds.X, 
					glyph.RotationCenter.Y - glyph.Bounds.Y);				
				surface.RotateTransform(glyph.RotationAngle);
				surface.TranslateTransform(-glyph.RotationCenter.X, 
					-glyph.RotationCenter.Y);
			}
			
		}

		/// <summary>
		/// Dispatches mouse move event to and from all glyphs in the collection.
		/// </summary>
		/// <inheritdoc/>
		/// <remarks>
		/// Checks for <see cref="Gui.Glyph.ContainsMouse"/> property of all the glyphs in the
		/// collection. Times when some glyphs do not contain the mouse is considered as
		/// a transition time. It means that every time those glyphs leave the
		/// collection, their <see cref="Gui.Glyph.ReceiveMouseLeave"/> method is called and
		/// when the glyph enters the collection, it's <see cref="Gui.Glyph.ReceiveMouseEnter"/>
		/// method is called. Once all the glyphs contain the mouse, their
		/// <see cref="Gui.Glyph.ReceiveMouseMove"/> method is called to signal that glyphs
		/// has switched to the "internal move" mode.
		/// </remarks>
		protected override bool DispatchMouseMove(System.Windows.Forms.MouseEventArgs e) {

			// If we can not accept the mouse, we got nothing to do here!
			if (!ownerGlyph.CanAcceptMouse) return false;

			Point hostPoint = new Point(e.X,e.Y);
			// Child dispatchers get coordinates local to this owner, so each nesting level
			// converts once.
			Point localPoint = ownerGlyph.FromParentPoint(hostPoint);
			MouseEventArgs ea = new MouseEventArgs(e.Button,
				e.Clicks,localPoint.X,localPoint.Y,e.Delta);

			// If currently mouse is not contained...
			if (!containsMouse) {
				// and if mouse is not contained by our bounds...
				// nothing to do here.
				if (!ownerGlyph.ContainsParentPoint(hostPoint)) return false;

				// Obviously mouse has entered the collection.
				containsMouse = true;

				// Now we're just going from top to bottom and seeking for any
				// glyph in the recepient collection that contains the mouse.
				bool handled = false;
				// Children are tried from topmost (last) to bottom, and the first one that handles
				// the move stops the search.
				for (int i = RecepientGlyphs.Count-1; i >=0 ; i--) {
					handled = 
						RecepientGlyphs[i].DispatcherInternal.DispatchMouseMove(ea);
					if (handled) break;
				}

				if (handled) return true;
				else {
					// The owner gets enter and move only when no child took the mouse.
					ownerGlyph.ReceiveMouseEnter(ea);
					return ownerGlyph.ReceiveMouseMove(ea);
				}
			}

			// if mouse was contained...

			// check for the mouse leaving the collection.
			if (!ownerGlyph.ContainsParentPoint(hostPoint)) {
				// Obviously now it does not contain the mouse, so it's leaving.
				containsMouse = false;
				// Only children still marked as containing the mouse get the move, which lets
				// their own dispatchers see the point outside and fire their leave events.
				for (int i = RecepientGlyphs.Count-1; i >=0 ; i--) {
					// Send leave event only to those that contain the mouse.
					if (RecepientGlyphs[i].ContainsMouse) {
						RecepientGlyphs[i].DispatcherInternal.DispatchMouseMove(ea);
					}
				}

				ownerGlyph.ReceiveMouseLeave(ea);
				// Returning false after a leave tells the parent this glyph no longer holds the
				// mouse.
				return false;
			}


			// First, we go look at all glyphs trying to find one containing our
			// mouse.
			bool childHandled = false;
			// The index is kept after the loop so the glyphs below the one that handled the move
			// can be walked next.
			int index = RecepientGlyphs.Count-1;
			for (; index >=0 ; index--) {
				childHandled = RecepientGlyphs[index].DispatcherInternal.DispatchMouseMove(ea);
				if (childHandled) break;
			}

			// if we've found it...
			if (childHandled) {
				// A child now owns the mouse, so the owner itself gets a leave.
				ownerGlyph.ReceiveMouseLeave(e);
				// The loop starts below the handling child; glyphs above it already failed the
				// move test in the search loop.
				index--;
				// send leave events to all the children glyphs, that do not contain the mouse
				// and are leaving, so that we have all of them clean.
				for (; index>=0; index--) {
					DispatchMouseLeave(RecepientGlyphs[index],ea);
				}
				// Anyway, we're telling that we're handling the event.
				return true;
			}
			else {
				ownerGlyph.ReceiveMouseEnter(ea);
				return ownerGlyph.ReceiveMouseMove(ea);
			}

		}

		/// <summary>
		/// Dispatches the mouse leave event to the child glyph and all its 
		/// children (not only direct ones!), that contain the mouse.
		/// </summary>
		protected virtual void DispatchMouseLeave(Glyph glyph,
			System.Windows.Forms.MouseEventArgs e) {

			// Do not dispatch mouse leave events to glyphs that are
			// already noted to be not containing the mouse.
			if (!glyph.ContainsMouse) return;

			// Get coordinates local to the glyph.
			Point localPoint =
				glyph.FromParentPoint(new Point(e.X,e.Y));
			System.Windows.Forms.MouseEventArgs ea =
				new MouseEventArgs(e.Button,e.Clicks,localPoint.X,localPoint.Y,e.Delta);

			// Leave reaches a glyph before its descendants, and a descendant not marked as holding
			// the mouse is skipped along with its subtree.
			glyph.ReceiveMouseLeave(ea);

			// and all of its children as well.
			for (int i = glyph.AllChildrenInternal.Count-1; i >= 0; i--) {
				DispatchMouseLeave(glyph.AllChildrenInternal[i],ea);
			}
		}

		/// <inheritdoc/>
		protected override bool DispatchMouseDown(System.Windows.Forms.MouseEventArgs e) {

			Point localPoint =
				ownerGlyph.FromParentPoint(new Point(e.X,e.Y));
			MouseEventArgs ea =
				new MouseEventArgs(e.Button,e.Clicks,localPoint.X,localPoint.Y,e.Delta);

			bool handled = false;

			// Dispatch to contained children.
			for (int i = RecepientGlyphs.Count-1; i >=0 ; i--) {
				Glyph glyph = RecepientGlyphs[i];
				// A child gets the down event only when it holds the mouse, and every such child
				// is tried, so overlapping children may all receive it.
				if (glyph.ContainsMouse && glyph.DispatcherInternal.DispatchMouseDown(ea)) {
					handled = true;
				}
			}

			// Dispatch to itself
			if (ownerGlyph.MouseHovered) {
				// The owner receives the event as well as any children, and the results are
				// combined with OR.
				handled |= ownerGlyph.ReceiveMouseDown(ea);
			}
			return handled;
		}

		/// <inheritdoc/>
		protected override bool DispatchMouseUp(System.Windows.Forms.MouseEventArgs e) {
			
			Point localPoint =
				ownerGlyph.FromParentPoint(new Point(e.X,e.Y));
			MouseEventArgs ea =
				new MouseEventArgs(e.Button,e.Clicks,localPoint.X,localPoint.Y,e.Delta);

			bool handled = false;
			
			// Dispatch to contained children.
			for (int i = RecepientGlyphs.Count-1; i >=0 ; i--) {
				Glyph glyph = RecepientGlyphs[i];
				// Same routing as mouse down: every child holding the mouse is tried, then the
				// owner if it is hovered.
				if (glyph.ContainsMouse && glyph.DispatcherInternal.DispatchMouseUp(ea)) {
					handled = true;
				}
			}

			// Dispatch to itself.
			if (ownerGlyph.MouseHovered) {
				handled |= ownerGlyph.ReceiveMouseUp(ea);
			}
			return handled;
		}

		/// <inheritdoc/>
		protected override bool DispatchMouseWheel(System.Windows.Forms.MouseEventArgs e) {

			Point localPoint =
				ownerGlyph.FromParentPoint(new Point(e.X,e.Y));
			MouseEventArgs ea =
				new MouseEventArgs(e.Button,e.Clicks,localPoint.X,localPoint.Y,e.Delta);

			bool handled = false;

			// Dispatch to contained children.
			for (int i = RecepientGlyphs.Count-1; i >=0 ; i--) {
				Glyph glyph = RecepientGlyphs[i];
				// Same routing as mouse down: every child holding the mouse is tried, then the
				// owner if it is hovered.
				if (glyph.ContainsMouse && glyph.DispatcherInternal.DispatchMouseWheel(ea)) {
					handled = true;
				}
			}

			// Dispatch to itself.
			if (ownerGlyph.MouseHovered) {
				handled |= ownerGlyph.ReceiveMouseWheel(ea);
			}
			return handled;
		}

		/// <inheritdoc/>
		protected override bool DispatchClick(System.Windows.Forms.MouseEventArgs e) {
			
			Point localPoint =
				ownerGlyph.FromParentPoint(new Point(e.X,e.Y));
			MouseEventArgs ea =
				new MouseEventArgs(e.Button,e.Clicks,localPoint.X,localPoint.Y,e.Delta);

			bool handled = false;
			
			// Dispatch to contained children.
			for (int i = RecepientGlyphs.Count-1; i >=0 ; i--) {
				Glyph glyph = RecepientGlyphs[i];
				// Same routing as mouse down: every child holding the mouse is tried, then the
				// owner if it is hovered.
				if (glyph.ContainsMouse && glyph.DispatcherInternal.DispatchClick(ea)) {
					handled = true;
				}
			}

			// Dispatch to itself.
			if (ownerGlyph.MouseHovered) {
				handled |= ownerGlyph.ReceiveClick(ea);
			}
			return handled;
		}

		/// <inheritdoc/>
		protected override bool DispatchDoubleClick(System.Windows.Forms.MouseEventArgs e) {

			Point localPoint =
				ownerGlyph.FromParentPoint(new Point(e.X,e.Y));
			MouseEventArgs ea =
				new MouseEventArgs(e.Button,e.Clicks,localPoint.X,localPoint.Y,e.Delta);

			bool handled = false;
			
			// Dispatch to contained children.
			for (int i = RecepientGlyphs.Count-1; i >=0 ; i--) {
				Glyph glyph = RecepientGlyphs[i];
				// Same routing as mouse down: every child holding the mouse is tried, then the
				// owner if it is hovered.
				if (glyph.ContainsMouse && glyph.DispatcherInternal.DispatchDoubleClick(ea)) {
					handled = true;
				}
			}

			// Dispatch to itself.
			if (ownerGlyph.MouseHovered) {
				handled |= ownerGlyph.ReceiveDoubleClick(ea);
			}
			return handled;
		}

		/// <summary>
		/// Dispatches drag over event to and from all the glyphs in the
		/// recepient collection.
		/// </summary>
		/// <inheritdoc/>
		/// <remarks>
		/// Checks for <see cref="Gui.Glyph.ContainsMouse"/> property of all the glyphs in the
		/// collection. Times when some glyphs do not contain the mouse is considered as
		/// a transition time. It means that every time those glyphs leave the
		/// collection, their <see cref="Gui.Glyph.ReceiveDragLeave"/> method is called and
		/// when the glyph enters the collection, it's <see cref="Gui.Glyph.ReceiveDragEnter"/>
		/// method is called. Once all the glyphs contain the mouse, their
		/// <see cref="Gui.Glyph.ReceiveDragOver"/> method is called to signal that glyphs
		/// has switched to the "internal move" mode.
		/// </remarks>
		protected override bool DispatchDragOver(DragDropEventArgs e) {

			// Glyphs that do not take drag-drop pass the event on untouched, returning false.
			if (!ownerGlyph.CanAcceptDragDrop) return false;

			// The unconverted point is kept for the bounds test against the parent, while children
			// receive the local point.
			Point hostPoint = e.Point;
			Point localPoint = ownerGlyph.FromParentPoint(e.Point);
			DragDropEventArgs ea =
				new DragDropEventArgs(e.Data, localPoint, e.AllowedEffect);

			// If drag-drop operation is not currently hosted in our
			// owner glyph...
			if (!ownerGlyph.Input.DragDropInProcess) {

				// Just send leave events to contained glyphs.
				if(containsMouse) {
					// While no drag is active on the owner's input, an earlier hover is closed out
					// by sending leave to the children holding the mouse and their hovered
					// descendants, then to the owner if it was hovered.
					for (int i = RecepientGlyphs.Count-1; i >=0 ; i--) {
						DispatchDragLeave(RecepientGlyphs[i], ea);
					}

					return ownerGlyph.ReceiveDragLeave(ea);
				}
				return false;
			}

			// If drag-drop operation is in process...

			// If currently mouse is not contained...
			if (!containsMouse) {
				// and if mouse is not contained by our bounds...
				// nothing to do here.
				if (!ownerGlyph.ContainsParentPoint(hostPoint)) return false;

				// Obviously mouse has entered the collection.
				containsMouse = true;

				// Now we're just going from top to bottom and seeking for any
				// glyph in the recepient collection that contains the mouse.
				bool handled = false;
				for (int i = RecepientGlyphs.Count-1; i >=0 ; i--) {
					handled = 
						RecepientGlyphs[i].DispatcherInternal.DispatchDragOver(ea);
					if (handled) break;
				}

				if (handled) {
					// The effect chosen by the child or owner is copied back to the caller's args,
					// since they only ever see the local copy.
					e.Effect = ea.Effect;
					return true;
				}
				else {
					ownerGlyph.ReceiveDragEnter(ea);
					bool overHandled = ownerGlyph.ReceiveDragOver(ea);
					e.Effect = ea.Effect;
					return overHandled;
				}
			}

			// if mouse was contained...

			// check for the mouse leaving the collection.
			if (!ownerGlyph.ContainsParentPoint(hostPoint)) {
				// Obviously now it does not contain the mouse, so it's leaving.
				// containsMouse stays set, as the mouse path still has to close a mouse hover;
				// DragDropHovered makes the drag leave come once.
				for (int i = RecepientGlyphs.Count-1; i >=0 ; i--) {
					// Send leave event only to those that contain the mouse.
					if (RecepientGlyphs[i].ContainsMouse) {
						// Children still marked as containing the mouse get the drag-over, which
						// lets their own dispatchers fire their leave events.
						RecepientGlyphs[i].DispatcherInternal.DispatchDragOver(ea);
					}
				}

				ownerGlyph.ReceiveDragLeave(ea);
				e.Effect = ea.Effect;
				return false;
			}


			// First, we go look at all glyphs trying to find one containing our
			// mouse.
			bool childHandled = false;
			int index = RecepientGlyphs.Count-1;
			for (; index >=0 ; index--) {
				// Topmost-first search as in mouse move; the index is kept for the leave pass
				// below.
				childHandled = RecepientGlyphs[index].DispatcherInternal.DispatchDragOver(ea);
				if (childHandled) break;
			}

			// if we've found it...
			if (childHandled) {
				ownerGlyph.ReceiveDragLeave(e);
				// Glyphs below the handling child get a drag leave, each one and its whole
				// subtree.
				index--;
				// send leave events to all the children glyphs, that do not contain the mouse
				// and are leaving, so that we have all of them clean.
				for (; index>=0; index--) {
					DispatchDragLeave(RecepientGlyphs[index],ea);
				}
				// Anyway, we're telling that we're handling the event.
				e.Effect = ea.Effect;
				return true;
			}
			else {
				ownerGlyph.ReceiveDragEnter(ea);
				bool overHandled = ownerGlyph.ReceiveDragOver(ea);
				e.Effect = ea.Effect;
				return overHandled;
			}
		}

		/// <summary>
		/// Dispatches drag leave event to the specified child glyph and all its
		/// contained children that contain the mouse.
		/// </summary>
		/// <remarks>
		/// Does not fire drag leave events for the glyphs that no longer contain the mouse.
		/// </remarks>
		protected virtual void DispatchDragLeave(Glyph glyph,
			DragDropEventArgs e) {

			// Do not dispatch mouse leave events to glyphs that are
			// already noted to be not containing the mouse.
			if (!glyph.ContainsMouse) return;

			// Get coordinates local to the glyph.
			Point localPoint = glyph.FromParentPoint(e.Point);
			DragDropEventArgs ea =
				new DragDropEventArgs(e.Data, localPoint, e.Effect);

			// The parent gets the leave before its descendants, each with coordinates converted
			// from the previous level.
			glyph.ReceiveDragLeave(ea);

			// and all of its children as well.
			for (int i = glyph.AllChildrenInternal.Count-1; i >= 0; i--) {
				DispatchDragLeave(glyph.AllChildrenInternal[i],ea);
			}
		}

		/// <inheritdoc/>
		protected override bool DispatchDragDrop(DragDropEventArgs e) {

			Point localPoint =
				ownerGlyph.FromParentPoint(e.Point);
			DragDropEventArgs ea = new DragDropEventArgs(e.Data, localPoint, e.AllowedEffect);

			bool handled = false;

			// Dispatch to contained children.
			for (int i = RecepientGlyphs.Count-1; i >=0 ; i--) {
				Glyph glyph = RecepientGlyphs[i];
				// Every child holding the mouse gets the drop, then the owner if a drag is
				// hovering it, and the effect is copied back afterwards.
				if (glyph.ContainsMouse && glyph.DispatcherInternal.DispatchDragDrop(ea)) {
					handled = true;
				}
			}

			// Dispatch to itself.
			if (ownerGlyph.DragDropHovered) {
				handled |= ownerGlyph.ReceiveDragDrop(ea);
			}

			e.Effect = ea.Effect;
			return handled;
		}

		/// <summary>
		/// Dispatches the key press event to recepient glyphs.
		/// </summary>
		protected override bool DispatchKeyPress(System.Windows.Forms.KeyPressEventArgs e) {

			// Dispatch to itself.
			if (ownerGlyph.ReceiveKeyPress(e) && e.Handled) {
				// Key events start at the owner and stop only when the owner returns true and also
				// marks the args as handled.
				return true;
			}

			// Dispatch to parent, if can.
			return ownerGlyph.Parent!=null &&
				ownerGlyph.Parent.DispatcherInternal.DispatchKeyPress(e);
		}

		/// <summary>
		/// Dispatches the key down event to recepient glyphs.
		/// </summary>
		protected override bool DispatchKeyDown(System.Windows.Forms.KeyEventArgs e) {

			// Dispatch to itself.
			if (ownerGlyph.ReceiveKeyDown(e) && e.Handled) {
				// Otherwise the key event bubbles up the parent chain, and the result is false
				// once the root is reached unhandled.
				return true;
			}

			// Dispatch to parent, if can.
			return ownerGlyph.Parent!=null &&
				ownerGlyph.Parent.DispatcherInternal.DispatchKeyDown(e);
		}

		/// <summary>
		/// The key up event to recepient glyphs.
		/// </summary>
		protected override bool DispatchKeyUp(System.Windows.Forms.KeyEventArgs e) {

			// Dispatch to itself.
			if (ownerGlyph.ReceiveKeyUp(e) && e.Handled) {
				// Same bubbling as key down: it stops at the first glyph that both handles the
				// event and sets Handled.
				return true;
			}

			// Dispatch to parent, if can.
			return ownerGlyph.Parent!=null &&
				ownerGlyph.Parent.DispatcherInternal.DispatchKeyUp(e);
		}

		/// <inheritdoc/>
		public virtual void RequestInvalidation(Rectangle rect) {
			// Invalidation requests go straight to the owner glyph.
			ownerGlyph.Invalidate(rect);
		}
	}
}
