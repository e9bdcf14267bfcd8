using System;

namespace Game.Engine
{
    /// <summary>
    /// A point or vector on the table plane, in table units (x about ±450, y about ±220).
    /// A class, so a method can answer null for "no point".
    /// </summary>
    public class Number2D
    {
        public double x;
        public double y;

        public Number2D()
        {
        }

        public Number2D(double x, double y)
        {
            this.x = x;
            this.y = y;
        }

        public void reset(double x, double y)
        {
            this.x = x;
            this.y = y;
        }

        public double length
        {
            get { return Math.Sqrt(x * x + y * y); }
        }
    }
}
