// Stand-in for the outside control CustomTooltip.BalloonToolTip: the members that the forms call,
// showing balloon tool tips through Windows Forms' ToolTip.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CustomTooltip
{
    public class BalloonToolTip : Component
    {
        readonly ToolTip tip = new ToolTip();

        public BalloonToolTip()
        {
            tip.IsBalloon = true;
        }

        public string Title
        {
            get { return tip.ToolTipTitle; }
            set { tip.ToolTipTitle = value; }
        }

        public Color BackColor
        {
            get { return tip.BackColor; }
            set { tip.BackColor = value; }
        }

        public Color ForeColor
        {
            get { return tip.ForeColor; }
            set { tip.ForeColor = value; }
        }

        /// <summary>The balloon shown over control; null or empty text shows none.</summary>
        public void SetBalloonText(Control control, string text)
        {
            tip.SetToolTip(control, text);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                tip.Dispose();
            base.Dispose(disposing);
        }
    }
}
