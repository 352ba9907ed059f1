/*
 * Implements a LibNoise module whose value at any point is that point's straight-line (Euclidean)
 * distance from a settable origin, so the values grow radially outward from it.
 */
using System;
using LibNoise;

namespace SampleImageGenerator.Modules
{
    [Serializable]
    internal class Distance : IModule
    {
        private double m_x0;
        private double m_y0;
        private double m_z0;

        /// <summary>
        /// The origin stays at (0,0,0) until SetOrigin is called.
        /// </summary>
        public Distance()
        {
            m_x0 = 0.0;
            m_y0 = 0.0;
            m_z0 = 0.0;
        }

        public void SetOrigin(double x0, double y0, double z0)
        {    
            m_x0 = x0;
            m_y0 = y0;
            m_z0 = z0;
        }

        public double GetValue(double x, double y, double z)
        {
            double x1 = x - m_x0;
            double y1 = y - m_y0;
            double z1 = z - m_z0;
            // Example: with origin (1,0,0), point (4,4,0) gives sqrt(9+16+0) = 5; the result is
            // never negative.
            return Math.Sqrt(x1 * x1 + y1 * y1 + z1 * z1);
        }
    }
}
