using System.Windows.Forms;

namespace BririLor
{
    /// <summary>
    /// Panel that draws a 3D border of the chosen style on the chosen sides.
    /// </summary>
    public class BorderPanel : Panel
    {
        private Border3DStyle border3DStyle = Border3DStyle.Etched;
        private Border3DSide borderSide = Border3DSide.All;

        public BorderPanel()
        {
            // The border follows the edges, so a resize repaints the whole panel.
            this.ResizeRedraw = true;
        }

        public Border3DStyle Border3DStyle
        {
            get { return border3DStyle; }
            set { border3DStyle = value; Invalidate(); }
        }

        public Border3DSide BorderSide
        {
            get { return borderSide; }
            set { borderSide = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            ControlPaint.DrawBorder3D(e.Graphics, ClientRectangle, border3DStyle, borderSide);
        }
    }
}
