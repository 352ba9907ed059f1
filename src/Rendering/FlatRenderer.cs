/*
 * Samples a module on a grid spanning the source region at z = 0 and colours each pixel through
 * the palette. The first pass stores every sample and its extremes so the palette range is set
 * before any colour is looked up.
 */
using System;
using System.Drawing;
using LibNoise;

namespace SampleImageGenerator.Rendering
{
	[Serializable]
	class FlatRenderer : IRenderer
	{
		public Image Render(IModule module, IPalette palette, RectangleF sourceRegion, Size size)
		{
			var width = size.Width;
			var height = size.Height;
			var bitmap = new Bitmap(width, height);

			// For example, a region 4 units wide drawn over 200 pixels gives a step of 0.02 per
			// pixel.
			var stepX = (double)sourceRegion.Width / bitmap.Width;
			var stepY = (double)sourceRegion.Height / bitmap.Height;
			var originX = sourceRegion.Left;
			var originY = sourceRegion.Top;
			var z = 0.0;

			var maxValue = double.MinValue;
			var minValue = double.MaxValue;

			var values = new double[width, height];
			for (var x = 0; x < width; x++)
				for (var y = 0; y < height; y++)
				{
					var vx = originX + x * stepX;
					var vy = originY + y * stepY;
					var v = module.GetValue(vx, vy, z);

					values[x, y] = v;
					if (v < minValue) minValue = v;
					if (v > maxValue) maxValue = v;
				}

			palette.SetRange(minValue, maxValue);

			for (var px = 0; px < width; ++px)
				for (var py = 0; py < height; ++py)
				{
					var v = values[px, py];
					var c = palette.GetColour(v);
					bitmap.SetPixel(px, py, c);
				}

			return bitmap;
		}
	}
}
