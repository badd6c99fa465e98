using System.Windows;

namespace VIEW.MDI
{
    /// <summary>
    /// Scales between the MDI container's UI coordinates and the coordinates of the target (the output
    /// resolution): Transform goes UI to target, Reverse goes back.
    /// </summary>
    public class TransformCoordinate
    {
        private readonly double m_dScaleX;
        private readonly double m_dScaleY;

        public TransformCoordinate(Size sizeUI, Size sizeTarget)
        {
            m_dScaleX = sizeUI.Width > 0 ? sizeTarget.Width / sizeUI.Width : 1.0;
            m_dScaleY = sizeUI.Height > 0 ? sizeTarget.Height / sizeUI.Height : 1.0;
        }

        public double TransformX(double dX)
        {
            return dX * m_dScaleX;
        }

        public double TransformY(double dY)
        {
            return dY * m_dScaleY;
        }

        public Point TransformPoint(Point pt)
        {
            return new Point(TransformX(pt.X), TransformY(pt.Y));
        }

        public double ReverseX(double dX)
        {
            return dX / m_dScaleX;
        }

        public double ReverseY(double dY)
        {
            return dY / m_dScaleY;
        }

        public Rect ReverseRect(Rect rect)
        {
            return new Rect(ReverseX(rect.X), ReverseY(rect.Y), ReverseX(rect.Width), ReverseY(rect.Height));
        }
    }
}
