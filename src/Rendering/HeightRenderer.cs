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

			var stepX = (double)sourceRegion.Width / (double)bitmap.Width;
			var stepY = (double)sourceRegion.Height / (double)bitmap.Height;
			var originX = sourceRegion.Left;
			var originY = sourceRegion.Top;

			var vx = 1.0;
			var vy = -1.0;
			var vz = -1.0;

			// The light direction is normalised so the dot product with a unit normal stays within
			// -1 to 1.
			var len = Math.Sqrt(vx * vx + vy * vy + vz * vz);
			var lx = vx / len;
			var ly = vy / len;
			var lz = vz / len;

			var z = 0.0;

			// One extra row and column are sampled so each pixel has a right and a lower neighbour
			// for its slope.
			var temp = new double[width + 1, height + 1];
			var min = double.MaxValue;
			var max = double.MinValue;

			for (var py = 0; py <= height; ++py)
				for (var px = 0; px <= width; ++px)
				{
					var v = module.GetValue(originX + px * stepX, originY + py * stepY, z);
					if (v > max) max = v;
					if (v < min) min = v;
					temp[px, py] = v;
				}

			palette.SetRange(min, max);

			var rectangle = new Rectangle(0, 0, width, height);
			var bmd = bitmap.LockBits(rectangle, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);

			var px2 = 4;

			for (var py = 0; py < height; ++py)
				{
					// Rows are addressed by Stride, which may exceed width times four.
					var row0 = (byte*)((IntPtr)bmd.Scan0 + py * bmd.Stride);

					for (var px = 0; px < width; ++px)
					{
						var y = temp[px, py];
						var co = palette.GetColour(y);

						var lenX = temp[px + 1, py] - y;
						var lenZ = temp[px, py + 1] - y;

						// The normal comes from the cross product of the two pixel-step vectors,
						// scaled by the step sizes.
						var nx = -stepY * lenX;
						var ny = -stepX * lenZ;
						var nz = stepX * stepY;

						var normalLen = Math.Sqrt(nx * nx + ny * ny + nz * nz);
						var nxu = nx / normalLen;
						var nyu = ny / normalLen;
						var nzu = nz / normalLen;

						var d2 = DirectionalLight * (lx * nxu + ly * nyu + lz * nzu);
						var l = d2 + AmbientLight;

						// Faces turned away from the light get ambient light only; the total is
						// capped at 1 so channels never exceed 255.
						if (l < AmbientLight) l = AmbientLight;
						if (l > 1.0) l = 1.0;

						var r = (int)(co.R * l);
						var g = (int)(co.G * l);
						var b = (int)(co.B * l);
						var c = Color.FromArgb(co.A, r, g, b);
						// Format32bppArgb is stored in memory as B, G, R, A, four bytes per pixel.
						row0[px * px2 + 0] = c.B;
						row0[px * px2 + 1] = c.G;
						row0[px * px2 + 2] = c.R;
						row0[px * px2 + 3] = c.A;
					}
				}

			bitmap.UnlockBits(bmd);

			return bitmap;
		}
	}
}
