/*
 * Shows a control in a borderless top-level form with a one-pixel border, plus a separate
 * ShadowControl form offset four pixels down and right of it. Show sizes and places both windows
 * against the primary screen, shows them without activation and enables a mouse listener. Any
 * message the listener reports, and deactivation, lost focus or leave, goes to DoClose, which
 * hides both and detaches the content. ShadowControl paints a translucent rectangle whose edges
 * and corners fade outward, from a color table rebuilt whenever its offset or back color changes.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using Special;
using Microsoft.Win32;

namespace Special.Gui {
    public class PopupWindow: System.Windows.Forms.Form {
        /// <summary>
        /// The listener is created and started here but left disabled; only Show enables it and
        /// DoClose disables it again. The content must not be null, since its Dock is set at once.
        /// </summary>
        public PopupWindow(System.Windows.Forms.Control content) {
            this.content = content;
            this.content.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mouseListener = new MouseListenerForPopup(this);
            mouseListener.MessageComes += new WindowMessageEventHandler(mouseListener_MessageComes);
            mouseListener.Enabled = false;
            mouseListener.Start();

            // The one-pixel padding keeps the docked content off the outer ring that OnPaint draws
            // the border on.
            this.DockPadding.All = 1;
            this.Size = content.Size;
            this.ShowInTaskbar = false;

            this.FormBorderStyle = FormBorderStyle.None;            
            this.StartPosition = FormStartPosition.Manual;
            this.TopLevel = true;
            this.Controls.Add(content);
            this.shadow.Offset = offset;
            this.shadow.StartPosition = FormStartPosition.Manual;
            this.shadow.BackColor = SystemColors.InactiveCaption;

        }

        private const int offset = 4;
        private System.Windows.Forms.Control content;
        private ShadowControl shadow = new ShadowControl();
        private MouseListenerForPopup mouseListener;
        private System.Drawing.Color borderColor = SystemColors.ControlDarkDark;
        private bool closed;

        public System.Drawing.Color ShadowColor {
            get {
                return shadow.BackColor;
            }
            set {
                shadow.BackColor = value;
            }
        }

        public Color BorderColor {
            get {
                return borderColor;
            }
            set {
                if (borderColor != value) {
                    borderColor = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// The popup takes the caller's width, and its height stays the content's height. With an
        /// empty caller size the width stays as it is. If the popup would cross the primary screen's
        /// right edge, it is right-aligned with the caller; if it would cross the bottom edge, it
        /// is moved above the caller. A closed popup shows its content again.
        /// </summary>
        public void Show(System.Windows.Forms.Form parentForm, System.Drawing.Point location, System.Drawing.Size callerSize) {
            if (!callerSize.IsEmpty) this.Width = callerSize.Width;
            closed = false;
            content.Parent = this;
            shadow.Size = this.Size;
            // Example with an empty caller size, a 1024-pixel-wide screen, popup width 200 and
            // location.X 900: 1100 exceeds 1024, so X becomes 700 and the popup's right edge sits
            // at 900. With a caller size the popup already has the caller's width, so this step
            // keeps X.
            if (location.X + this.Width > Screen.PrimaryScreen.Bounds.Width) {
                location.X = location.X + callerSize.Width - this.Width;
            }
            // Example: screen height 768, location.Y 700, popup height 150, caller height 20: 850
            // exceeds 768, so Y becomes 530 and the popup ends at 680, the caller's top if
            // location was just under it.
            if (location.Y + this.Height > Screen.PrimaryScreen.Bounds.Height) {
                location.Y = location.Y - callerSize.Height - this.Height;
            }
            
            shadow.SetDesktopLocation(location.X + offset, location.Y + offset);
            this.SetDesktopLocation(location.X, location.Y);
            
            // SW_SHOWNOACTIVATE shows both windows without activating them, so the form that
            // opened the popup keeps activation.
            API.ShowWindow(shadow, ShowWindowStyle.SW_SHOWNOACTIVATE);
            API.ShowWindow(this, ShowWindowStyle.SW_SHOWNOACTIVATE);
            mouseListener.Enabled = true;

        }

        protected override void OnActivated(System.EventArgs e) {
            base.OnActivated(e);
        }

        protected override void WndProc(ref System.Windows.Forms.Message m) {
            // Message 0x0006 is dropped here and never reaches the base form's handling.
            if (m.Msg == 0x0006) {
                return;
            }
            base.WndProc(ref m);
        }


        public void Show(System.Windows.Forms.Form parentForm, System.Drawing.Point location) {
            Show(parentForm, location, System.Drawing.Size.Empty);
        }

        public void Show(System.Drawing.Point location, System.Drawing.Size callerSize) {
            Show(null, location, callerSize);
        }

        public void Show(System.Drawing.Point location) {
            Show(null, location, System.Drawing.Size.Empty);
        }

        protected override void OnDeactivate(System.EventArgs e) {
            base.OnDeactivate(e);
            DoClose();
        }
        
        /// <summary>
        /// Idempotent: the closed flag makes repeated calls from deactivate, lost focus, leave and
        /// mouse messages do nothing after the first, until Show resets it. Detaching the content
        /// lets the caller reuse that control.
        /// </summary>
        protected void DoClose() {
            if (closed) return;
            closed = true;
            mouseListener.Enabled = false;
            content.Parent = null;
            shadow.Hide();
            this.Hide();
        }

        protected override void OnLostFocus(System.EventArgs e) {
            DoClose();
            base.OnLostFocus(e);
        }

        protected override void OnLeave(System.EventArgs e) {
            DoClose();
            base.OnLeave(e);
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e) {
            // A one-pixel pen covers one more pixel than the rectangle's width and height, so
            // Width - 1 and Height - 1 put the border on the form's outermost pixels.
            Rectangle bounds = new Rectangle(0, 0, Width - 1, Height - 1);
            using (Pen pen = new Pen(borderColor, 1.0f)) {
                e.Graphics.DrawRectangle(pen, bounds);
            }
            base.OnPaint (e);
        }

        private void mouseListener_MessageComes(object sender, Message msg) {
            DoClose();
        }

        protected override void Dispose(bool disposing) {
            // The listener started in the constructor goes with the popup.
            if (disposing) Application.RemoveMessageFilter(mouseListener);
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Borderless form painted as a shadow: the interior is BackColor at alpha 204, and a band
    /// Offset pixels wide around it fades toward transparent.
    /// </summary>
    public class ShadowControl: Form {
        public ShadowControl() {
            ShowInTaskbar = false;
            FormBorderStyle = FormBorderStyle.None;
            BackColor = SystemColors.ActiveCaption;
            StartPosition = FormStartPosition.Manual;
            // ResizeRedraw repaints the whole form on resize, which the edges need because they
            // are drawn relative to Width and Height; UserPaint hands painting to OnPaint.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            UpdateShadowColors();
        }
        public void Show(Special.Drawing.Point location) {
            SetDesktopLocation(location.X, location.Y);
            Show();
        }

        protected override void OnMouseWheel(System.Windows.Forms.MouseEventArgs e) {
            Opacity += e.Delta * 0.0001;
            base.OnMouseWheel(e);
        }
        private const double interiorAlpha = 0.8;
        private const double edgeAlpha = 0.04;
        private System.Drawing.Color[,] shadowColors;
        private int offset = 8;
        public int Offset {
            get {
                return offset;
            }
            set {
                if (offset != value) {
                    offset = value;
                    UpdateShadowColors();
                    Invalidate();
                }
            }
        }

        protected override void OnBackColorChanged(EventArgs e) {
            UpdateShadowColors();
            base.OnBackColorChanged (e);
        }


        protected override void OnPaintBackground(PaintEventArgs pevent) {
            pevent.Graphics.Clip = Special.Drawing.PathOperations.NullRegion;
            base.OnPaintBackground (pevent);
            // The same Graphics may go on to OnPaint (it does under Mono), so the clip is lifted.
            pevent.Graphics.ResetClip();
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e) {
            using (SolidBrush br = new SolidBrush(Color.FromArgb(204, BackColor))) {
                e.Graphics.FillRectangle(br, new Rectangle(offset, offset, Width - 2 * offset, Height - 2 * offset));
            }
            DrawLines(e.Graphics);
            DrawCorners(e.Graphics);
            base.OnPaint (e);
        }

        protected void DrawLines(Graphics g) {
            // On the top and left the table index is offset - i - 1, on the bottom and right it is
            // i, so in every band the strongest color lies next to the interior and the faintest
            // at the outer edge. The lines stop offset pixels short of each end, leaving the
            // corners to DrawCorners.
            for (int i = 0; i < offset; ++i) {
                using (Pen p = new Pen(shadowColors[offset - i - 1, 0])) {
                    g.DrawLine(p, offset, i, Width - offset - 1, i);
                }
                using (Pen p = new Pen(shadowColors[i, 0])) {
                    g.DrawLine(p, offset, Height - offset + i, Width - offset - 1, Height - offset + i);
                }
                using (Pen p = new Pen(shadowColors[offset - i - 1, 0])) {
                    g.DrawLine(p, i, offset, i, Height - offset - 1);
                }
                using (Pen p = new Pen(shadowColors[i, 0])) {
                    g.DrawLine(p, Width - offset + i, offset, Width - offset + i, Height - offset - 1);
                }
            }
        }

        protected void DrawCorners(Graphics g) {
            // Each corner square is filled with offset squared one-pixel rectangles, mirrored so x
            // and y count outward from the interior; the table is symmetric, so reading [x, y]
            // here matches writing [y, x] in UpdateShadowColors.
            for (int y = 0; y < offset; ++y) {
                for (int x = 0; x < offset; ++x) {
                    using (SolidBrush br = new SolidBrush(shadowColors[x, y])) {
                        g.FillRectangle(br, offset - 1 - x, offset - 1 - y, 1, 1);
                        g.FillRectangle(br, Width - offset + x, offset - 1 - y, 1, 1);
                        g.FillRectangle(br, offset - 1 - x, Height - offset + y, 1, 1);
                        g.FillRectangle(br, Width - offset + x, Height - offset + y, 1, 1);
                    }
                }
            }
        }

        protected void UpdateShadowColors() {
            shadowColors = new Color[offset, offset];
            double[] interiorAlphaValues = new double[offset];
            // Worked for offset 4: the step is (0.8 - 0.04) / 4 = 0.19, giving 0.8, 0.61, 0.42 and
            // 0.23, so the band never falls all the way to edgeAlpha.
            double interiorAlphaStep = (interiorAlpha - edgeAlpha) / offset;
            for (int i = 0; i < offset; ++i) {
                interiorAlphaValues[i] = interiorAlpha - interiorAlphaStep * i;
            }
            for (int y = 0; y < offset; ++y) {
                for (int x = 0; x < offset; ++x) {
                    // Each entry multiplies the strengths for its two distances: with offset 4,
                    // [0, 0] is 0.8 * 0.8 = 0.64, alpha 163, and [3, 3] is 0.23 * 0.23, alpha 13.
                    double a = interiorAlphaValues[x] * interiorAlphaValues[y];
                    shadowColors[y, x] = System.Drawing.Color.FromArgb((int)(255.0 * a), BackColor);
                }
            }
        }
    }
}
