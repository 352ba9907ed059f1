// Stand-in for the LibNoise library: only the members that SampleImageGenerator calls.
using System;

namespace LibNoise
{
    /// <summary>
    /// Billowy noise: the absolute value of gradient noise, summed over several octaves.
    /// </summary>
    [Serializable]
    public class FastBillow : IModule
    {
        private readonly int m_seed;

        public double Frequency { get; set; }

        public int OctaveCount { get; set; }

        public FastBillow(int seed)
        {
            m_seed = seed;
            Frequency = 1.0;
            OctaveCount = 6;
        }

        public double GetValue(double x, double y, double z)
        {
            var value = 0.0;
            var frequency = Frequency;
            var amplitude = 1.0;
            for (var octave = 0; octave < OctaveCount; octave++)
            {
                var noise = GradientNoise.Value(x * frequency, y * frequency, z * frequency, m_seed + octave);
                // Folding the noise at zero gives rounded lumps; 2|n| - 1 keeps it around 0.
                value += amplitude * (2.0 * Math.Abs(noise) - 1.0);
                frequency *= 2.0;
                amplitude *= 0.5;
            }

            return value;
        }
    }
}
