// Stand-in for System.Drawing.PieChart, a third-party chart control: the members that the drive
// tree sets, drawing the slices as a flat pie with their texts.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace System.Drawing.PieChart
{
    public enum EdgeColorType
    {
        EnhancedContrast
    }

    public class PieChartControl : Control
    {
        private decimal[] values = new decimal[0];
        private string[] texts = new string[0];

        public Color[] Colors = new Color[0];
        public float[] SliceRelativeDisplacements;
        public EdgeColorType EdgeColorType;
        public float LeftMargin, RightMargin, TopMargin, BottomMargin, SliceRelativeHeight, InitialAngle, EdgeLineWidth;
        public bool FitChart;

        public PieChartControl()
        {
            DoubleBuffered = true;
        }

        public decimal[] Values
        {
            get { return values; }
            set { values = value; Invalidate(); }
        }

        public string[] Texts
        {
            get { return texts; }
            set { texts = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            decimal total = values.Sum();
            RectangleF area = new RectangleF(LeftMargin, TopMargin, Width - LeftMargin - RightMargin, Height - TopMargin - BottomMargin);
            if (total <= 0 || area.Width <= 0 || area.Height <= 0)
                return;
            float angle = InitialAngle;
            for (int i = 0; i < values.Length; i++)
            {
                float sweep = (float)(values[i] / total) * 360;
                using (Brush brush = new SolidBrush(i < Colors.Length ? Colors[i] : Color.Gray))
                    e.Graphics.FillPie(brush, area.X, area.Y, area.Width, area.Height, angle, sweep);
                e.Graphics.DrawPie(Pens.Black, area.X, area.Y, area.Width, area.Height, angle, sweep);
                if (i < texts.Length)
                {
                    double middle = (angle + sweep / 2) * Math.PI / 180;
                    PointF at = new PointF(area.X + area.Width / 2 + (float)Math.Cos(middle) * area.Width / 4,
                        area.Y + area.Height / 2 + (float)Math.Sin(middle) * area.Height / 4);
                    e.Graphics.DrawString(texts[i], Font, Brushes.Black, at);
                }
                angle += sweep;
            }
        }
    }
}
