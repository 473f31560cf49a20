/*
 * Arranges two child controls around a draggable gap whose position is held in pos. Every geometry
 * property setter and every resize of the splitter go through ChangePos, which clamps pos and
 * recomputes both children's bounds. The mouse handlers react on the splitter's own surface, which
 * is exposed only in the gap, and drive a drag in order: MouseMove sets a resize cursor, MouseDown
 * arms the drag and captures the mouse, further moves feed new positions to ChangePos, and MouseUp
 * ends the drag.
 */
namespace MonoCalendar {
    using System;

    using System.Windows.Forms;

    /// <summary>
    /// Lays out Controls[0] and Controls[1] side by side (Orientation.Vertical) or stacked
    /// (Orientation.Horizontal), with a gap of Separation pixels between them; layout is skipped
    /// until both children exist.
    /// </summary>
    public class ControlSplitter : Control {
        /// <summary>
        /// Extent in pixels of the child that is not ControlBigger, measured from its own outer
        /// edge; ChangePos keeps it within minPos..maxPos.
        /// </summary>
        int pos = 100;
        int maxPos = 200;
        int minPos;

        Orientation orientation = Orientation.Vertical;
        // 0 left, 1 right
        int controlBigger;

        bool resizable = true;
        bool controlHidden;

        int separation = 5;

        /// <summary>
        /// move is set by MouseDown for the length of a drag; sizing records that the mouse moved
        /// during it, so BeginResize fires once per drag and FinishResize only after a real move.
        /// </summary>
        bool move;
        bool sizing;

        public event EventHandler FinishResize;
        public event EventHandler BeginResize;

        public ControlSplitter () {
            SizeChanged += new EventHandler (UserControlSizeChanged);
            MouseMove += new MouseEventHandler (ControlSplitterMouseMove);
            MouseUp += new MouseEventHandler (ControlSplitterMouseUp);
            MouseDown += new MouseEventHandler (ControlSplitterMouseDown);
            MouseLeave += new EventHandler (ControlSplitterMouseLeave);
        }

        /// <summary>
        /// Changing the orientation does not lay out again by itself; it takes effect at the next
        /// ChangePos, such as a resize or a Pos assignment.
        /// </summary>
        public Orientation Orientation {
            set { orientation = value; }
            get { return orientation; }
        }

        public int MaxPos {
            set { maxPos = value; ChangePos (pos);}
            get { return maxPos; }
        }

        public int Separation {
            set { separation = value; ChangePos (pos);}
            get { return separation; }
        }

        public int MinPos {
            set { minPos = value; ChangePos (pos); }
            get { return minPos; }
        }

        public int Pos {
            set { pos = value; ChangePos (pos);}
            get { return pos; }
        }

        /// <summary>
        /// When false, MouseMove returns before setting the resize cursor, so MouseDown never arms
        /// a drag.
        /// </summary>
        public bool Resizable {
            set { resizable = value; }
            get { return resizable; }
        }
        
        /// <summary>
        /// Hiding leaves the ControlBigger child filling the client area; the other child is
        /// indexed as 1 - controlBigger, so both children must already be added.
        /// </summary>
        public bool ControlHidden {
            set {
                if (value) {
                    Controls[1 - controlBigger].Hide ();
                }
                else {
                    Controls[1 - controlBigger].Show ();
                }
                controlHidden = value;
                ChangePos (pos);
            }
            get { return controlHidden; }
        }

        public int ControlBigger {
            set { controlBigger = value; }
            get { return controlBigger; }
        }

        void UserControlSizeChanged (Object sender, EventArgs e) {
            ChangePos (pos);
        }

        void ChangePos (int x) {
            // While a child is hidden, pos is neither clamped nor updated, so a Pos set in this
            // state is stored as given and clamped only after the child is shown again.
            if (controlHidden) {
                Controls[controlBigger].SetBounds (0, 0, ClientRectangle.Width, ClientRectangle.Height);
                return;
            }
            pos = x;
            if (pos < minPos) {
                pos = minPos;
            }
            if (pos > maxPos) {
                pos = maxPos;
            }
            // controlsize is the extent of Controls[0]: pos itself when ControlBigger is 1,
            // otherwise the remainder, e.g. width 400 and pos 100 give 300.
            int controlsize = pos;
            // 0 left, 1 right
            if (controlBigger == 0) {
                if (orientation == Orientation.Vertical) {
                    controlsize = ClientRectangle.Width - pos;
                }
                else {
                    controlsize = ClientRectangle.Height - pos;
                }
            }
            if (Controls.Count < 2) return;
            Controls[0].SuspendLayout ();
            Controls[1].SuspendLayout ();
            if (orientation == Orientation.Vertical) {
                Controls[0].Top = 0;
                Controls[0].Left = 0;
                Controls[0].Height = ClientRectangle.Height;
                // Half the separation, by integer division, is taken from Controls[0], and
                // Controls[1] starts a full separation later: with controlsize 300 and separation
                // 5, Controls[0] is 298 wide and Controls[1] starts at 303, leaving an exact
                // 5-pixel gap.
                Controls[0].Width = controlsize - separation / 2;

                Controls[1].Top = 0;
                Controls[1].Left = Controls[0].Width + separation;
                Controls[1].Height = ClientRectangle.Height;
                Controls[1].Width = ClientRectangle.Width - Controls[1].Left;
            }
            else {
                Controls[0].Top = 0;
                Controls[0].Left = 0;
                Controls[0].Width = ClientRectangle.Width;
                Controls[0].Height = controlsize - separation / 2;

                Controls[1].Top = Controls[0].Height + separation;
                Controls[1].Left = 0;
                Controls[1].Width = ClientRectangle.Width;
                Controls[1].Height = ClientRectangle.Height - Controls[1].Top;
            }
            Controls[0].ResumeLayout (true);
            Controls[1].ResumeLayout (true);
        }

        void ControlSplitterMouseMove (object sender, MouseEventArgs e) {
            if (!resizable) return;
            if (e.Button == MouseButtons.Left) {
                if (move) {
                    if (orientation == Orientation.Vertical) {
                        // The pointer position is turned into the same edge-relative measure as
                        // pos: with ControlBigger 0 and width 400, a pointer at x 320 asks for pos
                        // 80.
                        ChangePos (controlBigger != 0 ? e.X : ClientRectangle.Width - e.X);
                    }
                    else {
                        ChangePos (controlBigger != 0 ? e.Y : ClientRectangle.Height - e.Y);
                    }
                    if (!sizing && BeginResize != null) {
                        BeginResize (this, EventArgs.Empty);
                    }
                    sizing = true;
                }
            }
            if (orientation == Orientation.Vertical) {
                Cursor = Cursors.SizeWE;
            }
            else {
                Cursor = Cursors.SizeNS;
            }
        }

        void ControlSplitterMouseLeave (Object sender, EventArgs e) {
            Cursor = Cursors.Default;
        }

        void ControlSplitterMouseDown (object sender, MouseEventArgs e) {
            // A drag starts only with the left button, after a mouse move has set the resize
            // cursor over the control.
            if (Cursor != Cursors.Default && e.Button == MouseButtons.Left) {
                // Capture keeps mouse events coming to the splitter while the pointer crosses a
                // child or leaves the control during the drag.
                this.Capture = true;
                move = true;
            }
        }

        void ControlSplitterMouseUp (object sender, MouseEventArgs e) {
            if (e.Button == MouseButtons.Left) {
                Cursor = Cursors.Default;
                // Capture and move are released at every release; FinishResize is raised only if
                // the mouse actually moved while pressed.
                move = false;
                this.Capture = false;
                if (sizing) {
                    if (FinishResize != null) {
                        FinishResize (this, EventArgs.Empty);
                    }
                    sizing = false;
                }
            }
        }
    }
}
