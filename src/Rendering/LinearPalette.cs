using System;
using System.Drawing;

namespace SampleImageGenerator.Rendering
{
	/// <summary>
	/// Interpolates linearly between colour points, whose positions are laid proportionally over
	/// the range: the lowest value gets the first point's colour and the highest the last's.
	/// </summary>
	[Serializable]
	class LinearPalette : IPalette
	{
		static readonly ColourPoint[] s_greyscale =
		{
			new ColourPoint(0, Color.Black),
			new ColourPoint(1, Color.White)
		};

		double m_min;
		double m_max;

		public string Name { get; set; }

		/// <summary>
		/// Colour points in order of position; with none set the palette is greyscale.
		/// </summary>
		public ColourPoint[] ColourPoints { get; set; }

		public void SetRange(double min, double max)
		{
			m_min = min;
			m_max = max;
		}

		public Color GetColour(double value)
		{
			var points = ColourPoints ?? s_greyscale;
			var first = points[0].Position;
			var last = points[points.Length - 1].Position;

			// The value's place in the range, from 0 to 1; a range of one value gives the first colour.
			var t = m_max > m_min ? (value - m_min) / (m_max - m_min) : 0.0;
			var position = first + Math.Max(0.0, Math.Min(1.0, t)) * (last - first);

			var i = 1;
			while (i < points.Length - 1 && points[i].Position < position)
				i++;

			var a = points[i - 1];
			var b = points[i];
			var f = b.Position > a.Position ? (position - a.Position) / (b.Position - a.Position) : 1.0;
			return Color.FromArgb(
				Mix(a.Colour.A, b.Colour.A, f),
				Mix(a.Colour.R, b.Colour.R, f),
				Mix(a.Colour.G, b.Colour.G, f),
				Mix(a.Colour.B, b.Colour.B, f));
		}

		static int Mix(byte from, byte to, double f)
		{
			return (int)Math.Round(from + (to - from) * f);
		}

		[Serializable]
		public class ColourPoint
		{
			public ColourPoint(double position, Color colour)
			{
				Position = position;
				Colour = colour;
			}

			public double Position { get; private set; }

			public Color Colour { get; private set; }
		}
	}
}
