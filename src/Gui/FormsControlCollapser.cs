/*
 * Animates a Windows Forms control between two stored rectangles, collapsed and expanded, by
 * handing a FormsControlWrapper around it to a SizeManager. Expand, Collapse, ChangeState and the
 * ControlCollapsed setter each start an animation toward one rectangle. The collapsed flag flips
 * only in the AnimationStarts handler, which the SizeManager raises inside BeginResize, so the
 * flag is already updated when those calls return. Collapsing and Expanding come from that
 * handler, and Collapsed and Expanded from AnimationEnds.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Special.Drawing;
using Special.Drawing.IBoundedObjectWrappers;
using Rectangle = System.Drawing.Rectangle;

namespace Special.Gui {
    public class FormsControlCollapser: Component {
        #region статические методы и свойства
        #endregion
                        
        #region синхронизированные сообщения
        public event EventHandler Collapsing;
        public event EventHandler Collapsed;
        public event EventHandler Expanding;
        public event EventHandler Expanded;
        #endregion
        
        #region конструкторы
        public FormsControlCollapser(System.Windows.Forms.Control control) {
            animatedResizer.AnimationStarts += new EventHandler(animatedResizer_AnimationStarts);
            animatedResizer.AnimationEnds += new EventHandler(animatedResizer_AnimationEnds);
            Control = control;
        }

        /// <summary>
        /// With no control, Control must be set before Expand, Collapse or a bounds setter is used,
        /// since they hand controlWrapper to the SizeManager.
        /// </summary>
        public FormsControlCollapser(): this(null) {}
        #endregion

        #region [публичные] свойства

        [RefreshProperties(RefreshProperties.All)]
        public System.Windows.Forms.Control Control {
            get { return control; }
            set {
                if (control != value) {
                    OnControlChanging();
                    control = value;
                    OnControlChanged();
                }
            }
        }

        /// <summary>
        /// Detaches the bounds handlers from the outgoing control; a newly created delegate removes
        /// the earlier one because delegates over the same target and method compare equal.
        /// </summary>
        protected virtual void OnControlChanging() {
            if (control != null) {
                control.SizeChanged -= new EventHandler(control_BoundsChanged);
                control.LocationChanged -= new EventHandler(control_BoundsChanged);
            }
        }

        /// <summary>
        /// A new control starts with both rectangles equal to its current bounds, so until a
        /// rectangle is set, collapsing or expanding leaves the bounds where they are but still
        /// raises the events. Setting null drops the wrapper and keeps the old rectangles.
        /// </summary>
        protected virtual void OnControlChanged() {
            if (control == null) {
                controlWrapper = null;
                return;
            }
            expandedBounds = control.Bounds;
            collapsedBounds = control.Bounds;
            
            controlWrapper = new FormsControlWrapper(control);
            control.SizeChanged += new EventHandler(control_BoundsChanged);
            control.LocationChanged += new EventHandler(control_BoundsChanged);
        }

        [DefaultValue(false)]
        public bool ControlCollapsed {
            get { return controlCollapsed; }
            // Setting a different value doesn't write the field; it starts an animation through
            // ChangeState, and the field changes when that animation starts.
            set {
                if (controlCollapsed != value) {
                    ChangeState();
                }
            }
        }

        //
        // Определяет границы контрола над свёрнутом положении.
        //
        public Rectangle CollapsedBounds {
            get { return collapsedBounds; }
            set {
                // While collapsed, a new rectangle moves the control at once, and keepState makes
                // the start handler keep the collapsed state, so Collapsing and Collapsed are
                // raised around the move; while expanded it is only stored.
                if (collapsedBounds != value) {
                    collapsedBounds = value;
                    if (controlCollapsed) {
                        keepState = true;
                        animatedResizer.BeginResize(controlWrapper, collapsedBounds);
                    }
                }
            }
        }

        //
        // Определяет границы контрола в развёрнутом положении.
        //
        public Rectangle ExpandedBounds {
            get { return expandedBounds; }
            set {
                if (expandedBounds != value) {
                    expandedBounds = value;
                    if (!controlCollapsed) {
                        keepState = true;
                        animatedResizer.BeginResize(controlWrapper, expandedBounds);
                    }
                }
            }
        }

        public int AnimationTime {
            get { return animatedResizer.AnimationTime; }
            set { animatedResizer.AnimationTime = value; }
        }

        public float AnimationEvenness {
            get { return animatedResizer.AnimationEvenness; }
            set { animatedResizer.AnimationEvenness = value; }
        }
        #endregion

        #region private-члены
        private SizeManager animatedResizer = new SizeManager();

        /// <summary>
        /// The state is read before the flip, so a collapsed control raises Expanding. After the
        /// flip, ControlCollapsed already reports the target state while the animation is running.
        /// An animation to new bounds of the current state is turned first, so it raises that
        /// state's events and keeps the state.
        /// </summary>
        private void animatedResizer_AnimationStarts(object sender, EventArgs e) {
            // Example: setting CollapsedBounds while collapsed gives keepState true and
            // controlCollapsed true; the first flip makes it false, so Collapsing is raised, and
            // the last flip restores true.
            if (keepState) {
                keepState = false;
                controlCollapsed = !controlCollapsed;
            }
            if (controlCollapsed) {
                if (Expanding != null) {
                    Expanding(this, EventArgs.Empty);
                }
            } else {
                if (Collapsing != null) {
                    Collapsing(this, EventArgs.Empty);
                }
            }
            controlCollapsed = !controlCollapsed;
        }

        /// <summary>
        /// Runs after the final bounds are set, with the flag already holding the state reached.
        /// When BeginResize interrupts a running animation, this fires for the old one before the
        /// new start events.
        /// </summary>
        private void animatedResizer_AnimationEnds(object sender, EventArgs e) {
            if (controlCollapsed) {
                if (Collapsed != null) {
                    Collapsed(this, EventArgs.Empty);
                }
            } else {
                if (Expanded != null) {
                    Expanded(this, EventArgs.Empty);
                }
            }
        }

        //
        // Раскрывает контрол, используя свойство animationEvenness.
        //
        public void Expand() {
            // During a running collapse the flag already holds collapsed, so Expand goes ahead:
            // the SizeManager first snaps the control to the collapse target, raising Collapsed,
            // then animates back.
            if (!controlCollapsed) return;
            animatedResizer.BeginResize(controlWrapper, expandedBounds);
        }

        //
        // Сворачивает контрол, используя свойство animationEvenness.
        //
        public void Collapse() {
            if (controlCollapsed) return;
            animatedResizer.BeginResize(controlWrapper, collapsedBounds);
        }

        //
        // Раскрывает/сворачивает контрол.
        //
        public void ChangeState() {
            if (controlCollapsed) {
                Expand();
            } else {
                Collapse();
            }
        }

        /// <summary>
        /// Frames set by the SizeManager are skipped because AnimationInProgress is true; any other
        /// move or resize replaces the rectangle of the current state, so the control returns to
        /// the bounds it was last given.
        /// </summary>
        private void control_BoundsChanged(object sender, EventArgs e) {
            if (!animatedResizer.AnimationInProgress) {
                if (controlCollapsed) {
                    collapsedBounds = control.Bounds;
                } else {
                    expandedBounds = control.Bounds;
                }
            }
        }

        private System.Windows.Forms.Control control;
        private bool controlCollapsed;
        // Set by the bounds setters for an animation that keeps the state.
        private bool keepState;
        private Rectangle collapsedBounds;
        private Rectangle expandedBounds;
        private IBoundedObject controlWrapper;
        #endregion
    }
}
