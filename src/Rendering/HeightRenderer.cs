/*
 * Renders a module as a shaded relief: the palette colours each sample, then a diffuse light term
 * from the local slope dims that colour. Heights are sampled on a grid one larger than the image
 * each way, so every pixel has a right and a lower neighbour. The palette range is set from all
 * the samples before the locked bitmap is written row by row.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using LibNoise;

namespace SampleImageGenerator.Rendering
{
	[Serializable]
	class HeightRenderer : IRenderer
	{
		public double AmbientLight { get; set; }
		public double DirectionalLight { get; set; }

		public HeightRenderer()
		{
			AmbientLight = 0.5;
			DirectionalLight = 0.5;
		}

		public unsafe Image Render(IModule module, IPalette palette, RectangleF sourceRegion, Size size)
		{
			var width = size.Width;
			var height = size.Height;
			var bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);

			var stepX = (double)sourceRegion.Width / bitmap.Width;
			var stepY = (double)sourceRegion.Height / bitmap.Height;
			var originX = sourceRegion.Left;
			var originY = sourceRegion.Top;

			// This is a fixed light direction, normalised below so its dot product with the unit
			// normal lies in -1..1.
			var vx = 1.0;
			var vy = -1.0;
			var vz = -1.0;

			var len = Math.Sqrt(vx * vx + vy * vy + vz * vz);
			var lx = vx / len;
			var ly = vy / len;
			var lz = vz / len;

			var z = 0.0;

			var heights = new double[width + 1, height + 1];
			var min = double.MaxValue;
			var max = double.MinValue;

			for (var py = 0; py <= height; ++py)
				for (var px = 0; px <= width; ++px)
				{
					var v = module.GetValue(originX + px * stepX, originY + py * stepY, z);
					if (v > max) max = v;
					if (v < min) min = v;
					heights[px, py] = v;
				}

			palette.SetRange(min, max);

			var rectangle = new Rectangle(0, 0, width, height);
			var bitmapData = bitmap.LockBits(rectangle, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);

			var bytesPerPixel = 4;

			for (var py = 0; py < height; ++py)
				{
					var row = (byte*)(bitmapData.Scan0 + py * bitmapData.Stride);

					for (var px = 0; px < width; ++px)
					{
						var y = heights[px, py];
						var colour = palette.GetColour(y);

						var lenX = heights[px + 1, py] - y;
						var lenZ = heights[px, py + 1] - y;

						// The normal is the cross product of the tangents (stepX, 0, lenX) and (0,
						// stepY, lenZ).
						var nx = -stepY * lenX;
						var ny = -stepX * lenZ;
						var nz = stepX * stepY;

						var normalLen = Math.Sqrt(nx * nx + ny * ny + nz * nz);
						var nxu = nx / normalLen;
						var nyu = ny / normalLen;
						var nzu = nz / normalLen;

						var directional = DirectionalLight * (lx * nxu + ly * nyu + lz * nzu);
						var l = directional + AmbientLight;

						// The clamp gives faces turned away from the light only ambient light and
						// keeps brightness at or below the full palette colour.
						if (l < AmbientLight) l = AmbientLight;
						if (l > 1.0) l = 1.0;

						var r = (int)(colour.R * l);
						var g = (int)(colour.G * l);
						var b = (int)(colour.B * l);
						var c = Color.FromArgb(colour.A, r, g, b);
						// Format32bppArgb lays each pixel out in memory as B, G, R, A bytes.
						row[px * bytesPerPixel + 0] = c.B;
						row[px * bytesPerPixel + 1] = c.G;
						row[px * bytesPerPixel + 2] = c.R;
						row[px * bytesPerPixel + 3] = c.A;
					}
				}

			bitmap.UnlockBits(bitmapData);

			return bitmap;
		}
	}
}
