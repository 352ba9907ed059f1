namespace SampleImageGenerator.Core
{
    /// <summary>
    /// Options for generating a batch of images.
    /// </summary>
    internal class BatchModeOptions
    {
        public int ImageWidth { get; set; }

        public int ImageHeight { get; set; }

        public int ImageCount { get; set; }

        /// <summary>
        /// Seed from which every image of the batch is derived.
        /// </summary>
        public int Seed { get; set; }
    }
}
