using System.Drawing;

namespace SwitchWindow
{
    /// <summary>
    /// A rectangle that moves when an edge or its centre is set.
    /// </summary>
    public class RectUtil
    {
        Rectangle rect;
        bool empty = true;

        public RectUtil()
        {
        }

        public RectUtil(Point top_left, Size size)
        {
            SetRect(top_left.X, top_left.Y, size.Width, size.Height);
        }

        public void SetRect(int x, int y, int width, int height)
        {
            rect = new Rectangle(x, y, width, height);
            empty = false;
        }

        public int Left
        {
            get { return rect.Left; }
            set { rect.X = value; }
        }

        public int Top
        {
            get { return rect.Top; }
            set { rect.Y = value; }
        }

        /// <summary>
        /// Setting moves the rectangle so that its right edge lands there.
        /// </summary>
        public int Right
        {
            get { return rect.Right; }
            set { rect.X = value - rect.Width; }
        }

        public int CenterX
        {
            get { return rect.Left + rect.Width / 2; }
            set { rect.X = value - rect.Width / 2; }
        }

        public int CenterY
        {
            get { return rect.Top + rect.Height / 2; }
            set { rect.Y = value - rect.Height / 2; }
        }

        public int Width
        {
            get { return rect.Width; }
        }

        public int Height
        {
            get { return rect.Height; }
        }

        public Point TopLeft
        {
            get { return rect.Location; }
        }

        /// <summary>
        /// Grows to hold the given rectangle; an empty RectUtil takes the first one as it is.
        /// </summary>
        public void Union(int left, int top, int width, int height)
        {
            Rectangle other = new Rectangle(left, top, width, height);
            if (empty)
            {
                SetRect(left, top, width, height);
            }
            else
            {
                rect = Rectangle.Union(rect, other);
            }
        }

        public bool Collide(RectUtil other)
        {
            return rect.IntersectsWith(other.rect);
        }
    }
}
