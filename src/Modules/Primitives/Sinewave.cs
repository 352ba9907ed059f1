/*
 * Produces concentric spherical ripples: the value is Scale times the sine of the frequency-scaled
 * distance from the centre (X, Y, Z).
 */
using System;
using LibNoise;

namespace SampleImageGenerator.Modules.Primitives
{
	class Sinewave : IModule
	{
		public double Frequency { get; set; }
		public double Scale { get; set; }
		public double X { get; set; }
		public double Y { get; set; }
		public double Z { get; set; }

		public Sinewave()
		{
			Frequency = 1.0;
			Scale = 1.0;
			X = 0.0;
			Y = 0.0;
			Z = 0.0;
		}

		public double GetValue(double x, double y, double z)
		{
			var dx = (x - X) * Frequency;
			var dy = (y - Y) * Frequency;
			var dz = (z - Z) * Frequency;

			var distance = Math.Sqrt(dx * dx + dy * dy + dz * dz);

			// With the defaults, the point (π/2, 0, 0) gives a distance of π/2 and a value of 1.
			return Scale * Math.Sin(distance);
		}
	}
}
