/*
 * Builds five candidate palettes and returns one of them at random: three fixed linear colour
 * ramps and two billow-noise palettes. The noise seeds and the final choice all come from one
 * generator seeded with the given seed XORed with a fixed salt. A given seed therefore reproduces
 * the same choice and the same noise seeds.
 */
using System;
using System.Drawing;
using SampleImageGenerator.Rendering;

namespace SampleImageGenerator.Factories
{
	class PaletteFactory
	{
		int salt = 0xcafe;

		public IPalette GetPalette(int seed)
		{
			var r = new Random(seed ^ salt);

			var greyscale = new LinearPalette
			{
				Name = "Linear greyscale"
			};

			var bgy = new LinearPalette
			{
				Name = "Linear blue, green, yellow",
				ColourPoints = new[]
				{
					new LinearPalette.ColourPoint(-3, Color.DarkBlue),
					new LinearPalette.ColourPoint(0, Color.SpringGreen),
					new LinearPalette.ColourPoint(3, Color.Yellow)
				}
			};

			var bwygw = new LinearPalette
			{
				Name = "Linear black, blue, yellow, green, white",
				ColourPoints = new[]
				{
					new LinearPalette.ColourPoint(-3, Color.Black),
					new LinearPalette.ColourPoint(-1.5, Color.MidnightBlue),
					new LinearPalette.ColourPoint(0, Color.YellowGreen),
					new LinearPalette.ColourPoint(1.5, Color.Green),
					new LinearPalette.ColourPoint(3, Color.GhostWhite)
				}
			};


			// Draws happen in a fixed order: the coarse billow seed, then the fine billow seed,
			// then the index. Reordering these calls changes which palette a given seed produces.
			var s = r.Next();
			var m = new LibNoise.FastBillow(s)
			{
				Frequency = 0.8,
				OctaveCount = 1
			};

			var billowPalette = new ModulePalette(m)
			{
				Name = string.Format("Billow {0}", s)
			};

			s = r.Next();
			m = new LibNoise.FastBillow(s)
			{
				Frequency = 2.5,
				OctaveCount = 1
			};

			var fineBillowPalette = new ModulePalette(m)
			{
				Name = string.Format("Billow {0}", s)
			};

			var palettes = new IPalette[]
			{
				greyscale,
				bgy,
				bwygw,
				billowPalette,
				fineBillowPalette
			};

			// The upper bound is exclusive, so i falls in 0..4 and covers every palette.
			var i = r.Next(0, palettes.Length);
			return palettes[i];
		}
	}
}
