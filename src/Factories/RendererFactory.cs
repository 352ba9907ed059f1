using System;
using SampleImageGenerator.Rendering;

namespace SampleImageGenerator.Factories
{
	class RendererFactory
	{
		int salt = 0xf00d;

		public IRenderer GetRenderer(int seed)
		{
			// Salting the seed means the same seed always picks the same renderer, apart from the
			// random choices of the other factories.
			var r = new Random(seed ^ salt);

			var renderers = new IRenderer[]
			{
				new FlatRenderer(),
				new HeightRenderer()
			};

			var i = r.Next(0, renderers.Length);
			return renderers[i];
		}
	}
}
