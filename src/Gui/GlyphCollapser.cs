/*
 * Animates a Glyph between a collapsed and an expanded rectangle with a SizeManager, passing the
 * glyph itself as the animated object. Expand, Collapse, ChangeState and the GlyphCollapsed setter
 * always animate; the state flag flips in the AnimationStarts handler, raised inside BeginResize,
 * and the four public events come from the two SizeManager events. AnimationEnabled only affects
 * the two bounds setters, which assign the glyph's bounds directly when it is off. Moves or
 * resizes of the glyph outside an animation are stored as the current state's rectangle.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Special;
using Special.Drawing;
using Special.Collections;
using Rectangle = System.Drawing.Rectangle;

namespace Special.Gui {
    public class GlyphCollapser: Component {
        #region статические методы и свойства
        #endregion

        #region синхронизированные сообщения
        public event EventHandler Collapsing;
        public event EventHandler Collapsed;
        public event EventHandler Expanding;
        public event EventHandler Expanded;
        #endregion

        #region конструкторы
        public GlyphCollapser(Glyph glyph) {
            animatedResizer.AnimationStarts += new EventHandler(animatedResizer_AnimationStarts);
            animatedResizer.AnimationEnds += new EventHandler(animatedResizer_AnimationEnds);
            Glyph = glyph;
        }

        /// <summary>
        /// Without a glyph the bounds setters only store values, but Expand, Collapse and
        /// ChangeState still need Glyph to be set first.
        /// </summary>
        public GlyphCollapser(): this(null) {}
        #endregion

        #region публичные свойства 

        [RefreshProperties(RefreshProperties.All)]
        public Glyph Glyph {
            get { return glyph; }
            set {
                if (glyph != value) {
                    OnGlyphChanging();
                    glyph = value;
                    OnGlyphChanged();
                }
            }
        }
        
        protected virtual void OnGlyphChanging() {
            if (glyph != null) {
                glyph.SizeChanged -= new EventHandler(glyph_BoundsChanged);
                glyph.LocationChanged -= new EventHandler(glyph_BoundsChanged);
            }
        }

        /// <summary>
        /// Both rectangles start at the glyph's current bounds; a null glyph leaves the old
        /// rectangles in place.
        /// </summary>
        protected virtual void OnGlyphChanged() {
            if (glyph != null) {
                expandedBounds = glyph.Bounds;
                collapsedBounds = glyph.Bounds;
                
                glyph.SizeChanged += new EventHandler(glyph_BoundsChanged);
                glyph.LocationChanged += new EventHandler(glyph_BoundsChanged);
            }
        }

        [DefaultValue(false)]
        public bool GlyphCollapsed {
            get { return glyphCollapsed; }
            set {
                if (glyphCollapsed != value) {
                    ChangeState();
                }
            }
        }

        /// <summary>
        /// Off by default; then a new rectangle for the current state is applied by assigning
        /// glyph.Bounds at once, with no animation and none of the four events.
        /// </summary>
        public bool AnimationEnabled {
            get { return animationEnabled; }
            set { animationEnabled = value; }
        }
        //
        // Определяет границы элемента над свёрнутом положении.
        //
        public Rectangle CollapsedBounds {
            get { return collapsedBounds; }
            set {
                if (collapsedBounds != value) {
                    lock (this) {
                        collapsedBounds = value;
                        // With no glyph the rectangle is only stored for later. With animation,
                        // keepState makes the start handler keep the collapsed state, so
                        // Collapsing then Collapsed are raised around the move.
                        if ((this.glyph != null) && glyphCollapsed) {
                            if (animationEnabled) {
                                keepState = true;
                                animatedResizer.BeginResize(glyph, collapsedBounds);
                            } else {
                                glyph.Bounds = collapsedBounds;
                            }
                        }
                    }
                }
            }
        }

        //
        // Определяет границы элемента в развёрнутом положении.
        //
        public Rectangle ExpandedBounds {
            get { return expandedBounds; }
            set {
                if (expandedBounds != value) {
                    lock (this) {
                        expandedBounds = value;
                        // Expanded counterpart: only an expanded glyph is moved, animated or
                        // assigned directly depending on AnimationEnabled.
                        if ((this.glyph != null) && !glyphCollapsed) {
                            if (animationEnabled) {
                                keepState = true;
                                animatedResizer.BeginResize(glyph, expandedBounds);
                            } else {
                                glyph.Bounds = expandedBounds;    
                            }
                        }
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
        /// The state flips at animation start, so GlyphCollapsed reports the target state during
        /// the animation. An animation to new bounds of the current state is turned first, so it
        /// raises that state's events and keeps the state.
        /// </summary>
        private void animatedResizer_AnimationStarts(object sender, EventArgs e) {
            // Example: setting ExpandedBounds while expanded gives keepState true and
            // glyphCollapsed false; the first flip makes it true, so Expanding is raised, and the
            // closing flip brings it back to false.
            if (keepState) {
                keepState = false;
                glyphCollapsed = !glyphCollapsed;
            }
            if (glyphCollapsed) {
                if (Expanding != null) {
                    Expanding(this, EventArgs.Empty);
                }
            } else {
                if (Collapsing != null) {
                    Collapsing(this, EventArgs.Empty);
                }
            }
            glyphCollapsed = !glyphCollapsed;
        }

        /// <summary>
        /// Reads the flag as already flipped at the start, so it names the state reached; when
        /// BeginResize interrupts a running animation, this fires for the old one before the new
        /// start events.
        /// </summary>
        private void animatedResizer_AnimationEnds(object sender, EventArgs e) {
            if (glyphCollapsed) {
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
        // Раскрывает элемент, используя свойство animationEvenness.
        //
        public void Expand() {
            // During a running collapse the flag already holds collapsed, so Expand goes ahead:
            // the SizeManager first snaps the glyph to the collapse target, raising Collapsed,
            // then animates back.
            if (!glyphCollapsed) return;
            animatedResizer.BeginResize(glyph, expandedBounds);
        }

        //
        // Сворачивает элемент, используя свойство animationEvenness.
        //
        public void Collapse() {
            if (glyphCollapsed) return;
            animatedResizer.BeginResize(glyph, collapsedBounds);
        }

        //
        // Раскрывает/сворачивает элемент.
        //
        public void ChangeState() {
            if (glyphCollapsed) {
                Expand();
            } else {
                Collapse();
            }
        }

        /// <summary>
        /// Frames set by the SizeManager are skipped because AnimationInProgress is true; any other
        /// move or resize of the glyph replaces the rectangle of the current state.
        /// </summary>
        private void glyph_BoundsChanged(object sender, EventArgs e) {
            if (!animatedResizer.AnimationInProgress) {
                if (glyphCollapsed) {
                    collapsedBounds = glyph.Bounds;
                } else {
                    expandedBounds = glyph.Bounds;
                }
            }
        }

        private Glyph glyph;
        private bool glyphCollapsed;
        // Set by the bounds setters for an animation that keeps the state.
        private bool keepState;
        private Rectangle collapsedBounds;
        private Rectangle expandedBounds;
        private bool animationEnabled;
        #endregion
    }
}
