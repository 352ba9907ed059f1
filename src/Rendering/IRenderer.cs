using System.Drawing;
using LibNoise;

namespace SampleImageGenerator.Rendering
{
	/// <summary>
	/// Renders the values of a module over a source region to an image, coloured by a palette.
	/// </summary>
	interface IRenderer
	{
		Image Render(IModule module, IPalette palette, RectangleF sourceRegion, Size size);
	}
}
