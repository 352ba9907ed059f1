/*
 * Drives the real Engine through its public requests and events. It checks that batches repeat,
 * that definitions re-render to the same pixels, that cancellation works, that requests are
 * refused while busy, and that errors are reported. A Recorder is subscribed before any request
 * and collects everything the engine raises. Each test waits on it for the engine to go idle
 * before reading the lists. The 60-second limit makes a hung engine fail the test instead of
 * blocking it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using SampleImageGenerator.Core;
using SampleImageGenerator.Factories;
using SampleImageGenerator.Modules;
using SampleImageGenerator.Serialisation;
using Xunit;

namespace SampleImageGenerator.Tests
{
    public class EngineTests
    {
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(60);

        private static BatchModeOptions Options(int count, int seed)
        {
            // Small 40 by 30 images keep the batches fast; the same count and seed are expected to
            // give the same batch.
            return new BatchModeOptions { ImageWidth = 40, ImageHeight = 30, ImageCount = count, Seed = seed };
        }

        [Fact]
        public void BatchRaisesItsImagesAndRepeatsForTheSameOptions()
        {
            var engine = new Engine();
            var recorder = new Recorder(engine);

            engine.GenerateImageBatchAsync(Options(3, 0));
            recorder.WaitUntilIdle();

            Assert.Equal(3, recorder.Definitions.Count);
            Assert.All(recorder.Sizes, size => Assert.Equal(new Size(40, 30), size));
            // With three images the test expects one value per image: 1/3, 2/3 and 3/3 of 100,
            // rounded to 33, 67 and 100. A reset to 0 is expected when the batch ends.
            Assert.Equal(new[] { 33, 67, 100, 0 }, recorder.Progress);
            Assert.False(engine.Busy);
            Assert.Empty(recorder.Errors);

            engine.GenerateImageBatchAsync(Options(3, 0));
            recorder.WaitUntilIdle();
            // The second batch is appended to the same lists, so its three definitions are
            // compared with the first three.
            Assert.Equal(recorder.Definitions.Take(3), recorder.Definitions.Skip(3));
        }

        [Fact]
        public void DefinitionRenderedAgainGivesThePixelsOfTheBatch()
        {
            var engine = new Engine();
            var recorder = new Recorder(engine);
            engine.GenerateImageBatchAsync(Options(3, 0));
            recorder.WaitUntilIdle();

            // The joined definitions of the three images must name every module, palette and
            // renderer type, so the seed-0 batch exercises each of them.
            var definitions = string.Concat(recorder.Definitions);
            foreach (var type in new[] { "Modules.Distance", "Modules.Gaussian", "Modules.Sinewave", "LibNoise.Perlin",
                "Rendering.LinearPalette", "Rendering.ModulePalette", "Rendering.FlatRenderer", "Rendering.HeightRenderer" })
                Assert.Contains(type, definitions);

            // The test expects the image seeds to be the successive values of Random(0), matching
            // batch seed 0, and each Id to be its seed in decimal.
            var random = new Random(0);
            for (var index = 0; index < 3; index++)
            {
                // Rendering again appends entry 3 + index, which must match entry index in both Id
                // and pixels.
                engine.GenerateImageAsync(recorder.Definitions[index]);
                recorder.WaitUntilIdle();
                Assert.Equal(recorder.Ids[index], recorder.Ids[3 + index]);
                Assert.Equal(recorder.Pixels[index], recorder.Pixels[3 + index]);

                // The XML carries the whole graph: the parts that the factories give for the
                // image's seed render the same pixels directly.
                var seed = random.Next();
                Assert.Equal(seed.ToString(), recorder.Ids[index]);
                // The unit square centred on the origin and the 40 by 30 size must match what the
                // engine used, or the direct render would differ from the batch pixels.
                var region = new RectangleF(-0.5f, -0.5f, 1, 1);
                var renderer = new RendererFactory().GetRenderer(seed);
                using (var image = renderer.Render(new ModuleFactory().GetModule(seed, region),
                    new PaletteFactory().GetPalette(seed), region, new Size(40, 30)))
                    Assert.Equal(Recorder.PixelsOf(image), recorder.Pixels[index]);
            }
        }

        [Fact]
        public void CancellationStopsTheBatchAndRequestsWhileBusyAreRefused()
        {
            var engine = new Engine();
            var recorder = new Recorder(engine);
            var gate = new ManualResetEventSlim();
            // This handler is subscribed after the Recorder's, so the first image is recorded and
            // FirstImage is set before the engine is held here. That keeps the engine busy while
            // the refused requests are tried.
            engine.ImageGenerated += (sender, e) => gate.Wait(Timeout);

            engine.GenerateImageBatchAsync(Options(50, 1));
            Assert.True(recorder.FirstImage.WaitOne(Timeout));
            Assert.True(engine.Busy);
            // Requests made while busy throw at the call itself rather than through ErrorOccurred.
            Assert.Throws<InvalidOperationException>(() => engine.GenerateImageAsync(recorder.Definitions[0]));
            Assert.Throws<InvalidOperationException>(() => engine.GenerateImageBatchAsync(Options(1, 1)));

            // Cancellation is requested while the first image's handler is still blocked; the gate
            // is then released. The test expects only one image, a single
            // OperationCanceledException, and the flag cleared afterwards.
            engine.RequestCancellationAsync();
            gate.Set();
            recorder.WaitUntilIdle();

            Assert.IsType<OperationCanceledException>(Assert.Single(recorder.Errors));
            Assert.Single(recorder.Definitions);
            Assert.False(engine.CancellationRequested);
        }

        [Fact]
        public void BadDefinitionsReachErrorOccurredAndTheEngineGoesOn()
        {
            var engine = new Engine();
            var recorder = new Recorder(engine);

            // The unterminated XML is expected to end in an error event, not in an exception from
            // the call.
            engine.GenerateImageAsync("<ImageDefinition");
            recorder.WaitUntilIdle();

            var writer = new StringWriter();
            // A serialised Distance module is well-formed XML but not an image definition; the
            // test expects it to fail with InvalidCastException.
            new XmlSerialiser().Serialise(writer, new Distance());
            engine.GenerateImageAsync(writer.ToString());
            recorder.WaitUntilIdle();

            Assert.Equal(2, recorder.Errors.Count);
            Assert.IsType<InvalidCastException>(recorder.Errors[1]);
            Assert.Empty(recorder.Definitions);

            // A later valid batch must still produce its image and add no error, so a failed
            // request leaves the engine usable.
            engine.GenerateImageBatchAsync(Options(1, 2));
            recorder.WaitUntilIdle();
            Assert.Single(recorder.Definitions);
            Assert.Equal(2, recorder.Errors.Count);
        }

        /// <summary>
        /// Records what the engine raises; the lists are read once the engine is idle again.
        /// </summary>
        private class Recorder
        {
            public readonly List<string> Ids = new List<string>();
            public readonly List<string> Definitions = new List<string>();
            public readonly List<Size> Sizes = new List<Size>();
            public readonly List<int[]> Pixels = new List<int[]>();
            public readonly List<int> Progress = new List<int>();
            public readonly List<Exception> Errors = new List<Exception>();
            /// <summary>
            /// A ManualResetEvent stays set after the first image, so any later wait on it returns
            /// at once.
            /// </summary>
            public readonly ManualResetEvent FirstImage = new ManualResetEvent(false);
            /// <summary>
            /// A set that happens before WaitUntilIdle is kept until that wait consumes it, so a
            /// request that finishes early is not missed. Each request must end with a BusyChanged
            /// to not busy for its wait to return.
            /// </summary>
            private readonly AutoResetEvent m_idle = new AutoResetEvent(false);

            public Recorder(Engine engine)
            {
                // The lists are not synchronised; they are only read after WaitUntilIdle. Pixels
                // are copied inside the handler, so nothing depends on the image outliving it.
                engine.ImageGenerated += (sender, e) => {
                    Ids.Add(e.Id);
                    Definitions.Add(e.ImageDefinition);
                    Sizes.Add(e.Image.Size);
                    Pixels.Add(PixelsOf(e.Image));
                    FirstImage.Set();
                };
                engine.ProgressChanged += (sender, e) => Progress.Add(engine.Progress);
                engine.ErrorOccurred += (sender, e) => Errors.Add(e.GetException());
                engine.BusyChanged += (sender, e) => {
                    if (!engine.Busy)
                        m_idle.Set();
                };
            }

            public void WaitUntilIdle()
            {
                Assert.True(m_idle.WaitOne(Timeout), "The engine did not finish in time.");
            }

            public static int[] PixelsOf(Image image)
            {
                // The cast requires a Bitmap and throws InvalidCastException for any other Image.
                var bitmap = (Bitmap)image;
                var pixels = new int[bitmap.Width * bitmap.Height];
                for (var y = 0; y < bitmap.Height; y++)
                    for (var x = 0; x < bitmap.Width; x++)
                        pixels[y * bitmap.Width + x] = bitmap.GetPixel(x, y).ToArgb();
                return pixels;
            }
        }
    }
}
