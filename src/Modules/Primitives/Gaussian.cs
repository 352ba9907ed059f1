/*
 * Evaluates a three-dimensional bell curve centred on (X, Y, Z), returning Scale at the centre and
 * falling off with squared distance at a rate set by Sigma.
 */
using System;
using LibNoise;

namespace SampleImageGenerator.Modules.Primitives
{
    /// <summary>
    /// Provides a Gaussian (bell) curve in three-dimensions.
    /// </summary>
    internal class Gaussian : IModule
    {
        private double m_sigma;
        /// <summary>
        /// Holds -1 / (2 * Sigma^2), recomputed whenever Sigma is set, so GetValue needs no
        /// division.
        /// </summary>
        private double m_exponentFactor;

        public double Scale { get; set; }

        public double X { get; set; }

        public double Y { get; set; }

        public double Z { get; set; }

        public Gaussian()
        {
            Scale = 1.0;
            Sigma = 1.0;
            X = 0.0;
            Y = 0.0;
            Z = 0.0;
        }

        /// <summary>
        /// Standard deviation used to control the width of the Gaussian curve.
        /// </summary>
        public double Sigma
        {
            get
            {
                return m_sigma;
            }

            set
            {
                m_sigma = value;
                m_exponentFactor = -1 / (2.0 * Sigma * Sigma);
            }
        }

        public double GetValue(double x, double y, double z)
        {
            var dx = x - X;
            var dy = y - Y;
            var dz = z - Z;

            var distanceSquared = dx * dx + dy * dy + dz * dz;

            var exponent = m_exponentFactor * distanceSquared;

            // With Sigma 1 and Scale 1, a point one unit from the centre gives exp(-0.5), about
            // 0.61.
            return Scale * Math.Exp(exponent);
        }
    }
}
