using System;
using System.Drawing;
using LibNoise;

namespace SampleImageGenerator.Rendering
{
	/// <summary>
	/// Takes each colour channel from a module's value at the value's place in the range.
	/// </summary>
	[Serializable]
	class ModulePalette : IPalette
	{
		readonly IModule m_module;
		double m_min;
		double m_max;

		public ModulePalette(IModule module)
		{
			m_module = module;
		}

		public string Name { get; set; }

		public void SetRange(double min, double max)
		{
			m_min = min;
			m_max = max;
		}

		public Color GetColour(double value)
		{
			var t = m_max > m_min ? (value - m_min) / (m_max - m_min) : 0.0;
			return Color.FromArgb(Channel(t, 0), Channel(t, 1), Channel(t, 2));
		}

		/// <summary>
		/// Samples the module along one line a channel, off the integer lattice, and maps -1..1 to 0..255.
		/// </summary>
		int Channel(double t, int channel)
		{
			var v = m_module.GetValue(t, channel + 0.5, 0.5);
			var c = (int)Math.Round((v + 1.0) * 127.5);
			return Math.Max(0, Math.Min(255, c));
		}
	}
}
