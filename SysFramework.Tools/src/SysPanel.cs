/*
 * Draws an optional one-pixel border and, when Movable, moves its form by the distance the cursor
 * has travelled since the last press inside the panel.
 */
using System.Drawing;
using System.Windows.Forms;

namespace SysFramework.Tools.SysPanel
{
    /// <summary>
    /// A header panel. When Movable, dragging it moves its form, which lets a borderless form be
    /// moved.
    /// </summary>
    public class SysPanel : Panel
    {
        public enum BorderColor
        {
            None,
            Gray,
            Blue
        }

        private Point m_objDragStart;
        private BorderColor m_PanelBorderColor;

        public bool Movable { get; set; }

        public bool IsCurledEdge { get; set; }

        public bool DoubleBuffer
        {
            get { return DoubleBuffered; }
            set { DoubleBuffered = value; }
        }

        public BorderColor PanelBorderColor
        {
            get { return m_PanelBorderColor; }
            // Invalidate makes the panel repaint, so a new border color shows at once.
            set { m_PanelBorderColor = value; Invalidate(); }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            m_objDragStart = e.Location;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            Form objForm = FindForm();
            if (Movable && e.Button == MouseButtons.Left && objForm != null)
            {
                // The press point is relative to the panel, which moves with the form, so the
                // cursor stays over the same panel point. Pressed at (10, 5) and moved to (14, 5),
                // the form shifts 4 pixels to the right.
                objForm.Location = new Point(objForm.Left + e.X - m_objDragStart.X, objForm.Top + e.Y - m_objDragStart.Y);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (m_PanelBorderColor != BorderColor.None)
            {
                using (Pen objPen = new Pen(m_PanelBorderColor == BorderColor.Blue ? Color.SteelBlue : Color.Gray))
                {
                    // Width - 1 and Height - 1 keep the right and bottom edges inside the panel,
                    // because DrawRectangle covers one pixel beyond the given size.
                    e.Graphics.DrawRectangle(objPen, 0, 0, Width - 1, Height - 1);
                }
            }
        }
    }
}
