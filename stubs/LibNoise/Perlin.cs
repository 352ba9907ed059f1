// Stand-in for the LibNoise library: only the members that SampleImageGenerator calls.
using System;

namespace LibNoise
{
    /// <summary>
    /// Seeded gradient noise summed over several octaves.
    /// </summary>
    [Serializable]
    public class Perlin : IModule
    {
        public int Seed { get; set; }

        public NoiseQuality NoiseQuality { get; set; }

        public double Frequency { get; set; }

        public int OctaveCount { get; set; }

        /// <summary>
        /// Factor by which the frequency grows from one octave to the next.
        /// </summary>
        public double Lacunarity { get; set; }

        /// <summary>
        /// Factor by which the amplitude grows from one octave to the next.
        /// </summary>
        public double Persistence { get; set; }

        public Perlin()
        {
            NoiseQuality = NoiseQuality.High;
            Frequency = 1.0;
            OctaveCount = 6;
            Lacunarity = 2.0;
            Persistence = 0.5;
        }

        public double GetValue(double x, double y, double z)
        {
            var value = 0.0;
            var frequency = Frequency;
            var amplitude = 1.0;
            for (var octave = 0; octave < OctaveCount; octave++)
            {
                value += amplitude * GradientNoise.Value(x * frequency, y * frequency, z * frequency, Seed + octave);
                frequency *= Lacunarity;
                amplitude *= Persistence;
            }

            return value;
        }
    }
}
