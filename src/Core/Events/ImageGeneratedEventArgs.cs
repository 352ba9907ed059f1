using System;
using System.Drawing;

namespace SampleImageGenerator.Core.Events
{
    /// <summary>
    /// Carries a generated image with its id and the image definition it was generated from.
    /// </summary>
    internal class ImageGeneratedEventArgs : EventArgs
    {
        public ImageGeneratedEventArgs(string id, string imageDefinition, Image image)
        {
            Id = id;
            ImageDefinition = imageDefinition;
            Image = image;
        }

        public string Id { get; private set; }

        /// <summary>
        /// Image definition in XML format.
        /// </summary>
        public string ImageDefinition { get; private set; }

        /// <summary>
        /// Generated image, disposed by the engine as soon as the handlers return.
        /// </summary>
        public Image Image { get; private set; }
    }
}
