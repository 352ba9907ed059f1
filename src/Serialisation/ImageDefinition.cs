using System;
using System.Drawing;
using LibNoise;
using SampleImageGenerator.Rendering;

namespace SampleImageGenerator.Serialisation
{
    /// <summary>
    /// Everything needed to render an image again: the module tree, palette, renderer, source
    /// region and image size.
    /// </summary>
    [Serializable]
    internal class ImageDefinition
    {
        public ImageDefinition(IModule module, IPalette palette, IRenderer renderer, RectangleF sourceRegion, Size imageSize, string title)
        {
            Module = module;
            Palette = palette;
            Renderer = renderer;
            SourceRegion = sourceRegion;
            ImageSize = imageSize;
            Id = title;
        }

        public IModule Module { get; private set; }

        public IPalette Palette { get; private set; }

        public IRenderer Renderer { get; private set; }

        public RectangleF SourceRegion { get; private set; }

        public Size ImageSize { get; private set; }

        /// <summary>
        /// Title of the image, which Engine derives from the image's seed.
        /// </summary>
        public string Id { get; private set; }
    }
}
