using System;

namespace Game.Engine
{
    /// <summary>
    /// A 3D vector: a shot's force or spin point, or a ball's angular velocity (radians per
    /// second; z points into the table, away from the camera).
    /// </summary>
    public class Number3D
    {
        public double x;
        public double y;
        public double z;

        public Number3D()
        {
        }

        public Number3D(double x, double y, double z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public void reset(double x, double y, double z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public double length
        {
            get { return Math.Sqrt(x * x + y * y + z * z); }
        }
    }
}
