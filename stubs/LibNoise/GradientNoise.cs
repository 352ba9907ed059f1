// Stand-in for the LibNoise library: seeded gradient noise shared by Perlin and FastBillow.
using System;

namespace LibNoise
{
    internal static class GradientNoise
    {
        /// <summary>
        /// Gradients along the twelve edges of a cube.
        /// </summary>
        private static readonly int[,] s_gradients =
        {
            { 1, 1, 0 }, { -1, 1, 0 }, { 1, -1, 0 }, { -1, -1, 0 },
            { 1, 0, 1 }, { -1, 0, 1 }, { 1, 0, -1 }, { -1, 0, -1 },
            { 0, 1, 1 }, { 0, -1, 1 }, { 0, 1, -1 }, { 0, -1, -1 }
        };

        /// <summary>
        /// Noise of one octave at the given point, roughly between -1 and 1; 0 on every lattice point.
        /// </summary>
        public static double Value(double x, double y, double z, int seed)
        {
            var x0 = (int)Math.Floor(x);
            var y0 = (int)Math.Floor(y);
            var z0 = (int)Math.Floor(z);
            var fx = x - x0;
            var fy = y - y0;
            var fz = z - z0;
            var sx = Curve(fx);
            var sy = Curve(fy);
            var sz = Curve(fz);

            var value = 0.0;
            for (var corner = 0; corner < 8; corner++)
            {
                var cx = corner & 1;
                var cy = (corner >> 1) & 1;
                var cz = (corner >> 2) & 1;
                var g = Hash(x0 + cx, y0 + cy, z0 + cz, seed) % 12;
                var dot = s_gradients[g, 0] * (fx - cx) + s_gradients[g, 1] * (fy - cy) + s_gradients[g, 2] * (fz - cz);
                var weight = (cx == 1 ? sx : 1 - sx) * (cy == 1 ? sy : 1 - sy) * (cz == 1 ? sz : 1 - sz);
                value += weight * dot;
            }

            return value;
        }

        /// <summary>
        /// Quintic curve 6t^5 - 15t^4 + 10t^3, smooth in its first and second derivatives.
        /// </summary>
        private static double Curve(double t)
        {
            return t * t * t * (t * (t * 6 - 15) + 10);
        }

        private static int Hash(int x, int y, int z, int seed)
        {
            unchecked
            {
                var h = (uint)seed;
                h = (h ^ (uint)x) * 0x9E3779B1u;
                h = (h ^ (uint)y) * 0x85EBCA77u;
                h = (h ^ (uint)z) * 0xC2B2AE3Du;
                h ^= h >> 15;
                h *= 0x27D4EB2Fu;
                h ^= h >> 13;
                return (int)(h & 0x7FFFFFFF);
            }
        }
    }
}
