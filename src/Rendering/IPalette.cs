using System.Drawing;

namespace SampleImageGenerator.Rendering
{
	/// <summary>
	/// Maps values within a range to colours.
	/// </summary>
	interface IPalette
	{
		void SetRange(double min, double max);

		Color GetColour(double value);
	}
}
