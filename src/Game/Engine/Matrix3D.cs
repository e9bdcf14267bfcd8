using System;

namespace Game.Engine
{
    /// <summary>
    /// A 3x3 rotation matrix, row-major (m[row * 3 + col]); the orientation of a rolling ball.
    /// </summary>
    public class Matrix3D
    {
        private double[] m = new double[9];

        public Matrix3D()
        {
            reset();
        }

        /// <summary>
        /// Back to the identity.
        /// </summary>
        public void reset()
        {
            for (int i = 0; i < 9; i++)
                m[i] = (i % 4 == 0) ? 1 : 0;
        }

        /// <summary>
        /// Turns by angle radians about the unit axis (ax, ay, az), applied after the present
        /// rotation (R = Raxis * R), then re-orthonormalises so rounding does not build up.
        /// </summary>
        public void rotate(double ax, double ay, double az, double angle)
        {
            double c = Math.Cos(angle), s = Math.Sin(angle), t = 1 - c;
            double[] r =
            {
                t * ax * ax + c,      t * ax * ay - s * az, t * ax * az + s * ay,
                t * ax * ay + s * az, t * ay * ay + c,      t * ay * az - s * ax,
                t * ax * az - s * ay, t * ay * az + s * ax, t * az * az + c,
            };
            double[] n = new double[9];
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    n[i * 3 + j] = r[i * 3] * m[j] + r[i * 3 + 1] * m[3 + j] + r[i * 3 + 2] * m[6 + j];
            m = n;
            orthonormalize();
        }

        private void orthonormalize()
        {
            // Gram-Schmidt on the columns; the third is the cross product of the first two.
            double x0 = m[0], x1 = m[3], x2 = m[6];
            double l = Math.Sqrt(x0 * x0 + x1 * x1 + x2 * x2);
            x0 /= l; x1 /= l; x2 /= l;
            double y0 = m[1], y1 = m[4], y2 = m[7];
            double d = x0 * y0 + x1 * y1 + x2 * y2;
            y0 -= d * x0; y1 -= d * x1; y2 -= d * x2;
            l = Math.Sqrt(y0 * y0 + y1 * y1 + y2 * y2);
            y0 /= l; y1 /= l; y2 /= l;
            m[0] = x0; m[3] = x1; m[6] = x2;
            m[1] = y0; m[4] = y1; m[7] = y2;
            m[2] = x1 * y2 - x2 * y1;
            m[5] = x2 * y0 - x0 * y2;
            m[8] = x0 * y1 - x1 * y0;
        }

        /// <summary>
        /// The rotation as a unit quaternion, in the order x, y, z, w.
        /// </summary>
        public static double[] Matrix2Quat(Matrix3D matrix)
        {
            double[] a = matrix.m;
            double trace = a[0] + a[4] + a[8];
            double x, y, z, w;
            if (trace > 0)
            {
                double s = Math.Sqrt(trace + 1) * 2;
                w = 0.25 * s;
                x = (a[7] - a[5]) / s;
                y = (a[2] - a[6]) / s;
                z = (a[3] - a[1]) / s;
            }
            else if (a[0] > a[4] && a[0] > a[8])
            {
                double s = Math.Sqrt(1 + a[0] - a[4] - a[8]) * 2;
                w = (a[7] - a[5]) / s;
                x = 0.25 * s;
                y = (a[1] + a[3]) / s;
                z = (a[2] + a[6]) / s;
            }
            else if (a[4] > a[8])
            {
                double s = Math.Sqrt(1 + a[4] - a[0] - a[8]) * 2;
                w = (a[2] - a[6]) / s;
                x = (a[1] + a[3]) / s;
                y = 0.25 * s;
                z = (a[5] + a[7]) / s;
            }
            else
            {
                double s = Math.Sqrt(1 + a[8] - a[0] - a[4]) * 2;
                w = (a[3] - a[1]) / s;
                x = (a[2] + a[6]) / s;
                y = (a[5] + a[7]) / s;
                z = 0.25 * s;
            }
            return new double[] { x, y, z, w };
        }
    }
}
