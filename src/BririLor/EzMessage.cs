/*
 * Builds a fixed-size modal box by hand: an icon picked from the message type, a label that wraps
 * the text, and one or two buttons placed from the label's measured size. The two short
 * constructors pass through to the full one with an OK button. OnShown later relies on the default
 * button chosen in the constructor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BririLor
{
    /// <summary>
    /// Modal message box of the program: the caption as title, an icon, the message and its
    /// buttons. Yes closes with DialogResult.OK, so a caller counts only OK as a yes.
    /// </summary>
    public class EzMessage : Form
    {
        public enum ButtonType { OK, YesNo }
        public enum MessageType { Information, Error, Confirmation }

        private bool bSmartMouse;
        private Button bDefault;

        public EzMessage(bool smartMouse, string caption, string message)
            : this(smartMouse, caption, message, ButtonType.OK, MessageType.Information, true)
        {
        }

        public EzMessage(bool smartMouse, string caption, string message, bool error)
            : this(smartMouse, caption, message, ButtonType.OK, error ? MessageType.Error : MessageType.Information, true)
        {
        }

        /// <summary>
        /// smartMouse puts the mouse pointer on the default button when the box shows; defYes makes
        /// Yes the default button of a YesNo box.
        /// </summary>
        public EzMessage(bool smartMouse, string caption, string message, ButtonType buttons, MessageType type, bool defYes)
        {
            bSmartMouse = smartMouse;
            Text = caption;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;

            Icon icon = SystemIcons.Information;
            if (type == MessageType.Error) icon = SystemIcons.Error;
            if (type == MessageType.Confirmation) icon = SystemIcons.Question;
            PictureBox pbIcon = new PictureBox();
            pbIcon.Image = icon.ToBitmap();
            pbIcon.Bounds = new Rectangle(12, 12, 32, 32);

            Label lbMessage = new Label();
            lbMessage.Location = new Point(56, 12);
            // A width cap of 400 with a zero height leaves the height free, so long text wraps
            // into more lines instead of widening the box.
            lbMessage.MaximumSize = new Size(400, 0);
            lbMessage.AutoSize = true;
            lbMessage.Text = message;
            Controls.Add(pbIcon);
            Controls.Add(lbMessage);

            // The 68 pixels are the label's left edge at 56 plus a 12-pixel right margin, and 250
            // is the least width. For a label measuring 300 by 15, width is 368, top is 32 plus
            // 24, so 56, and the client area is 368 by 91: the 35 covers the 23-pixel button and a
            // 12-pixel bottom margin.
            int width = Math.Max(lbMessage.PreferredSize.Width + 68, 250);
            int top = Math.Max(lbMessage.PreferredSize.Height, 32) + 24;
            ClientSize = new Size(width, top + 35);

            if (buttons == ButtonType.YesNo)
            {
                // At the least width of 250, Yes spans 82 to 157 and No spans 163 to 238, so both
                // 75-pixel buttons end 12 pixels from the right edge.
                Button bYes = AddButton("Yes", DialogResult.OK, width - 168, top);
                Button bNo = AddButton("No", DialogResult.No, width - 87, top);
                bDefault = defYes ? bYes : bNo;
                // Escape clicks No whichever button is the default, so dismissing a YesNo box by
                // key never counts as a yes.
                CancelButton = bNo;
            }
            else
            {
                bDefault = AddButton("OK", DialogResult.OK, width - 87, top);
                // In a one-button box, Escape also closes with OK.
                CancelButton = bDefault;
            }
            AcceptButton = bDefault;
            ActiveControl = bDefault;
        }

        private Button AddButton(string text, DialogResult result, int left, int top)
        {
            Button button = new Button();
            button.Text = text;
            button.DialogResult = result;
            button.Bounds = new Rectangle(left, top, 75, 23);
            Controls.Add(button);
            return button;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (bSmartMouse)
            {
                // Both constructor branches set bDefault, so the pointer lands on the centre of
                // Yes, No or OK, turned into screen coordinates.
                Cursor.Position = bDefault.PointToScreen(new Point(bDefault.Width / 2, bDefault.Height / 2));
            }
        }
    }
}
