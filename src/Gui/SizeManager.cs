/*
 * Moves an IBoundedObject's Bounds to a target rectangle over time with two Windows Forms timers:
 * animationTimer applies one frame per tick, and limitTimer fires once after the whole animation
 * time and ends it by setting the target exactly. BeginResize computes the first frame's deltas
 * and the factor that shrinks them each frame, raises AnimationStarts synchronously and starts
 * both timers. EndResize stops them, clears AnimationInProgress and raises AnimationEnds. A new
 * BeginResize ends the previous animation first, so one runs at a time.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Special.Drawing;
using Rectangle = System.Drawing.Rectangle;
using SizeF = System.Drawing.SizeF;
using PointF = Special.Drawing.PointF;

namespace Special.Gui {
    //
    // Animates IBoundedObject using timer.
    //
    public partial class SizeManager {
        static public int DefaultAnimationTime = 300;
        /// <summary>
        /// Serves as both the frame interval and the divisor for the frame count, and times below
        /// it skip the animation.
        /// </summary>
        static public int MinimumAnimationTime = 20;
        static public float DefaultAnimationEvenness = 0.5f;
        
        #region синхронизированные методы
        //
        // Вызывается при старте анимации.
        //
        public event EventHandler AnimationStarts;
        //
        // Вызывается при окончании анимации.
        //
        public event EventHandler AnimationEnds;
        #endregion

        #region конструкторы
        public SizeManager(int animationTime, float animationEvenness) {
            AnimationTime = animationTime;
            AnimationEvenness = animationEvenness;
            
            animationTimer.Tick += new EventHandler(animationTimer_Tick);
            limitTimer.Tick += new EventHandler(limitTimer_Tick);
        }

        public SizeManager(int animationTime): this(animationTime, DefaultAnimationEvenness) {}
        public SizeManager(): this(DefaultAnimationTime, DefaultAnimationEvenness) {}
        #endregion

        #region publlic свойства
        private void AssertAnimationTime(int value) {
            // Zero is accepted; BeginResize then sets the target bounds at once.
            if (value < 0) {
                throw new ArgumentOutOfRangeException("animationTime", value, "value should be > 0");
            }
        }

        private void AssertAnimationEvenness(float value) {
            if ((value < 0.0f) || (value > 1.0f)) {
                throw new ArgumentOutOfRangeException("animationEvenness", value, "value should belongs to [0; 1]");
            }
        }

        public int AnimationTime {
            get { return animationTime; }
            set {
                AssertAnimationTime(value);
                this.animationTime = value;
            }
        }

        public float AnimationEvenness {
            get { return animationEvenness; }
            set {
                AssertAnimationEvenness(value);
                this.animationEvenness = value;
            }
        }

        public bool AnimationInProgress {
            get { return animationInProgress; }
        }

        protected void OnAnimationStarts() {
            this.animationInProgress = true;
            if (AnimationStarts != null) {
                AnimationStarts(this, EventArgs.Empty);
            }
        }

        protected void OnAnimationEnds() {
            if (AnimationEnds != null) {
                AnimationEnds(this, EventArgs.Empty);
            }
        }
        #endregion

        #region публичные методы
        /// <summary>
        /// Moves the object to targetBounds over animationTime milliseconds, one frame every
        /// MinimumAnimationTime milliseconds. The steps shrink geometrically so that the last one
        /// is animationEvenness times the first: 1 gives equal steps, lower values start faster
        /// and slow down towards the target. A running animation is ended first. A time below
        /// MinimumAnimationTime sets the target bounds at once, still raising both events.
        /// </summary>
        public void BeginResize(IBoundedObject boundedObject, Rectangle targetBounds, int animationTime, float animationEvenness) {
            AssertAnimationTime(animationTime);
            AssertAnimationEvenness(animationEvenness);
            // Ending the running animation snaps its object to its own target and raises
            // AnimationEnds before the new start bounds are read, so the new animation begins from
            // the old target.
            EndResize();
            lock (this) {
                this.boundedObject = boundedObject;
                this.targetBounds = targetBounds;
                Rectangle bounds = boundedObject.Bounds;
                currentLocation = new PointF(bounds.X, bounds.Y);
                currentSize = new SizeF(bounds.Width, bounds.Height);
                // With the default 300 ms and 20 ms frames this is 15; any time under 40 ms gives
                // a single frame that covers the whole way.
                int frames = Math.Max(1, animationTime / MinimumAnimationTime);
                // Worked for 15 frames and evenness 0.5: ratio is 0.5^(1/14), about 0.9517, and
                // share is (1 - ratio) / (1 - ratio^15), about 0.092, so a 100-pixel move starts
                // with a 9.2-pixel step and ends with about 4.6. Evenness 0 makes ratio 0 and
                // share 1, so the first frame does the whole move.
                double ratio = (frames > 1) ? Math.Pow(animationEvenness, 1.0 / (frames - 1)) : 1.0;
                // Share of the whole way made by the first frame, so that all the frames add up to it.
                float share = (float)((ratio == 1.0) ? 1.0 / frames : (1.0 - ratio) / (1.0 - Math.Pow(ratio, frames)));
                deltaRatio = (float)ratio;
                // Each coordinate and dimension gets a step proportional to its own distance, so
                // all four arrive together.
                deltaLocation = new PointF((targetBounds.X - bounds.X) * share, (targetBounds.Y - bounds.Y) * share);
                deltaSize = new SizeF((targetBounds.Width - bounds.Width) * share, (targetBounds.Height - bounds.Height) * share);
                // Raised before the timers start and before a short animation ends, so handlers
                // see AnimationStarts before AnimationEnds.
                OnAnimationStarts();
                if (animationTime < MinimumAnimationTime) {
                    EndResize(true);
                    return;
                }
                animationTimer.Interval = MinimumAnimationTime;
                // limitTimer fires after animationTime and ends the animation by setting
                // targetBounds exactly, whether or not every frame has run.
                limitTimer.Interval = animationTime;
                animationTimer.Start();
                limitTimer.Start();
            }
        }

        public void BeginResize(IBoundedObject boundedObject, Rectangle targetBounds, int animationTime) {
            BeginResize(boundedObject, targetBounds, animationTime, this.animationEvenness);
        }

        public void BeginResize(IBoundedObject boundedObject, Rectangle targetBounds) {
            BeginResize(boundedObject, targetBounds, this.animationTime, this.animationEvenness);
        }

        public void EndResize(bool setTargetBounds) {
            // A second call, or a call with nothing running, does nothing, so AnimationEnds is
            // raised once per animation.
            if (!animationInProgress) return;
            lock (this) {
                animationTimer.Stop();
                limitTimer.Stop();
                // The flag is cleared before the final Bounds assignment, so handlers reacting to
                // that assignment see no animation in progress.
                animationInProgress = false;
                if (setTargetBounds) {
                    boundedObject.Bounds = targetBounds;
                }
                OnAnimationEnds();
            }
        }

        public void EndResize() {
            EndResize(true);
        }
        #endregion
        
        #region private-члены
        private int animationTime;
        private float animationEvenness;

        private IBoundedObject boundedObject;
        private Rectangle targetBounds;
        private PointF currentLocation;
        private SizeF currentSize;
        private SizeF deltaSize;
        private PointF deltaLocation;
        // Each frame's deltas are the previous frame's times this.
        private float deltaRatio;
        private bool animationInProgress = false;
        private Timer animationTimer = new Timer();
        private Timer limitTimer = new Timer();

        /// <summary>
        /// One frame: the bounds move on by the deltas, never past targetBounds, and the deltas
        /// shrink for the next frame.
        /// </summary>
        private void animationTimer_Tick(object sender, EventArgs e) {
            lock (this) {
                currentLocation = new PointF(Approach(currentLocation.X, deltaLocation.X, targetBounds.X),
                    Approach(currentLocation.Y, deltaLocation.Y, targetBounds.Y));
                currentSize = new SizeF(Approach(currentSize.Width, deltaSize.Width, targetBounds.Width),
                    Approach(currentSize.Height, deltaSize.Height, targetBounds.Height));
                deltaLocation = new PointF(deltaLocation.X * deltaRatio, deltaLocation.Y * deltaRatio);
                deltaSize = new SizeF(deltaSize.Width * deltaRatio, deltaSize.Height * deltaRatio);
                // Position and size are kept as floats so sub-pixel steps accumulate; they are
                // rounded only when applied to the object.
                boundedObject.Bounds = new Rectangle((int)Math.Round(currentLocation.X), (int)Math.Round(currentLocation.Y),
                    (int)Math.Round(currentSize.Width), (int)Math.Round(currentSize.Height));
            }
        }

        /// <summary>
        /// Snaps to target once the remaining distance is no more than one step: value 95, delta
        /// 9.2 and target 100 give 100 rather than 104.2.
        /// </summary>
        private static float Approach(float value, float delta, float target) {
            return (Math.Abs(target - value) <= Math.Abs(delta)) ? target : value + delta;
        }

        private void limitTimer_Tick(object sender, EventArgs e) {
            lock (this) {
                EndResize(true);
            }
        }
        #endregion
    }
}
