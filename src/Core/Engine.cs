using System;
using System.Drawing;
using System.IO;
using System.Threading;
using SampleImageGenerator.Core.Events;
using SampleImageGenerator.Factories;
using SampleImageGenerator.Rendering;
using SampleImageGenerator.Serialisation;

namespace SampleImageGenerator.Core
{
    /// <summary>
    /// Generates images based on a pipeline which generates noise, applies a palette, renders and image and optionally
    /// applies an image filter.
    /// </summary>
    internal class Engine : IEngine
    {
        private bool m_busy;
        private readonly object m_busyLock;
        private int m_progress;

        /// <summary>
        /// Event raised when the generation state transtions between busy and free.
        /// </summary>
        public event EventHandler<EventArgs> BusyChanged;

        /// <summary>
        /// Event raised when the generation progress (in percentage) changes.
        /// </summary>
        public event EventHandler<EventArgs> ProgressChanged;

        /// <summary>
        /// Event raised when an image definition has been generated.
        /// </summary>
        public event EventHandler<ImageGeneratedEventArgs> ImageGenerated;

        /// <summary>
        /// Event raised when an error has occurred during image generation. The engine continues to function regardless.
        /// </summary>
        public event EventHandler<ErrorEventArgs> ErrorOccurred;

        public Engine()
        {
            m_busyLock = new object();
        }

        /// <summary>
        /// Indicates if the engine is generating images.
        /// </summary>
        public bool Busy
        {
            get
            {
                return m_busy;
            }

            protected set
            {
                if (m_busy != value)
                {
                    m_busy = value;
                    RaiseEvent(BusyChanged, this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets the progress (in percentage) of non-cancelled image generation.
        /// </summary>
        public int Progress
        {
            get
            {
                return m_progress;
            }

            protected set
            {
                if (m_progress != value)
                {
                    m_progress = value;
                    RaiseEvent(ProgressChanged, this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Returns true if the engine has been requested to cancel generation, but there is an outstanding 
        /// operation to complete first.
        /// </summary>
        public bool CancellationRequested { get; protected set; }

        #region Public Methods

        /// <summary>
        /// Asynchronously requests the engine generates a batch of images using the given options. Events indicate
        /// when the generated images are available, the generation progress and if and errors occur.
        /// </summary>
        /// <param name="options">Options used to generate the images.</param>
        public void GenerateImageBatchAsync(BatchModeOptions options)
        {
            // The check and the set share a lock, so two callers cannot both pass the Busy test
            // and queue concurrent work.
            lock (m_busyLock)
            {
                if (Busy)
                    throw new InvalidOperationException("Engine is already busy.");

                CancellationRequested = false;
                // Setting Busy raises BusyChanged on the calling thread while the lock is held.
                Busy = true;
                // The batch runs on a thread-pool thread, so every event it raises arrives off the
                // caller's thread.
                ThreadPool.QueueUserWorkItem(GenerateImageBatch, options);
            }
        }

        /// <summary>
        /// Asynchronously requests the engine generates an image based on the given image definition. Events indicate
        /// when the generated image are available, the generation progress and if an errors occur.
        /// </summary>
        /// <param name="xml">Image definition to use to generate the image.</param>
        public void GenerateImageAsync(string xml)
        {
            lock (m_busyLock)
            {
                if (Busy)
                    throw new InvalidOperationException("Engine is already busy.");

                CancellationRequested = false;
                Busy = true;
                ThreadPool.QueueUserWorkItem(GenerateImage, xml);
            }
        }

        /// <summary>
        /// Returns immediately with a request to cancel all outstanding and future image generation requests. The engine
        /// may continue to notify clients of status during the cancellation.
        /// </summary>
        public void RequestCancellationAsync()
        {
            // This is only a flag. The worker checks it after each render and clears it when the
            // work ends; a request made while idle is discarded when the next run starts.
            CancellationRequested = true;
        }
        #endregion

        #region Generation Methods
        /// <summary>
        /// Generates a batch of images. This method is called asynchronously on the engine thread.
        /// </summary>
        /// <param name="state">Object containing options used to genenerate the image.</param>
        private void GenerateImageBatch(object state)
        {
            try
            {
                var options = (BatchModeOptions)state;
                var width = options.ImageWidth;
                var height = options.ImageHeight;
                var count = options.ImageCount;
                var seed = options.Seed;

                var imageSize = new Size(width, height);
                var random = new Random(seed);

                for (var index = 0; index < count; index++)
                {
                    // Each image gets its own seed drawn from the batch seed. The same batch seed
                    // and count reproduce the same sequence of images.
                    var imageSeed = random.Next();
                    var imageDefinition = GenerateImageDefinition(imageSize, imageSeed);

                    GenerateImageInternal(imageDefinition);

                    // For example, image 2 of 3 gives 0.667, which becomes progress 67. The last
                    // image always reports 100.
                    var progressFloat = (double)(index + 1) / count;
                    Progress = Convert.ToInt32(100.0 * progressFloat);
                }
            }
            catch (Exception ex)
            {
                // Any failure, including cancellation thrown from GenerateImageInternal, stops the
                // rest of the batch and is reported as an error event.
                OnError(ex);
            }
            finally
            {
                // Progress is reset before Busy is cleared, so listeners reacting to BusyChanged
                // already see progress 0.
                Progress = 0;
                Busy = false;
                CancellationRequested = false;
            }
        }

        /// <summary>
        /// Generates an image definition containing a serialised version of the module tree, image palette and
        /// image renderer.
        /// </summary>
        /// <param name="imageSize">Size of the image to generate.</param>
        /// <param name="imageSeed">Seed value for the image.</param>
        /// <returns>An image definition string in XML format.</returns>
        private string GenerateImageDefinition(Size imageSize, int imageSeed)
        {
            var moduleFactory = new ModuleFactory();
            var rendererFactory = new RendererFactory();
            var paletteFactory = new PaletteFactory();

            // Derive title from seed value.
            var title = imageSeed.ToString();

            // Always try to provide image over whole range.
            var sourceRegionSize = new SizeF(1.0f, 1.0f);
            // The origin of -0.5 and the size of 1 centre a unit region on zero, giving the
            // factories a region size measure of 1.
            var sourceRegionOrigin = new PointF(-0.5f, -0.5f);
            var sourceRegion = new RectangleF(sourceRegionOrigin, sourceRegionSize);

            // Create render pipeline - module, palette and render.
            var module = moduleFactory.GetModule(imageSeed, sourceRegion);
            var palette = paletteFactory.GetPalette(imageSeed);
            var renderer = rendererFactory.GetRenderer(imageSeed);

            // Serialise.
            var imageDefinition = new ImageDefinition(module, palette, renderer, sourceRegion, imageSize, title);
            var serialiser = new XmlSerialiser();
            var stringWriter = new StringWriter();
            // The definition is serialised and then re-parsed by GenerateImageInternal, so batch
            // and single-image generation follow the same path from XML.
            serialiser.Serialise(stringWriter, imageDefinition);
            return stringWriter.ToString();
        }

        /// <summary>
        /// Generates and event with an image from the supplied image definition.
        /// </summary>
        /// <param name="imageDefinitionXml">String containing a serialised image definition to be processed.</param>
        private void GenerateImageInternal(string imageDefinitionXml)
        {
            Image image = null;
            try
            {
                var serialiser = new XmlSerialiser();
                var stringReader = new StringReader(imageDefinitionXml);
                // The cast throws InvalidCastException if the XML does not describe an
                // ImageDefinition. That exception is reported through ErrorOccurred.
                var imageDefinition = (ImageDefinition)serialiser.Deserialise(stringReader);

                // Image must be disposed in serial fashion when returned from this method.
                image = imageDefinition.Renderer.Render(
                    imageDefinition.Module,
                    imageDefinition.Palette,
                    imageDefinition.SourceRegion,
                    imageDefinition.ImageSize);

                // Check for cancellation. Don't emit an event if cancellation has been requested.
                if (CancellationRequested)
                    throw new OperationCanceledException();

                // The image is disposed as soon as the handlers return, so handlers must copy it
                // rather than keep a reference.
                OnImageGenerated(imageDefinition.Id, imageDefinitionXml, image);
            }
            finally
            {
                if (image != null)
                    image.Dispose();
            }
        }


        /// <summary>
        /// Generates an image based on an image definition string in XML format. This method is called
        /// asynchronously on the engine thread.
        /// </summary>
        /// <param name="state">Object containing the image definition to use to generate the image.</param>
        private void GenerateImage(object state)
        {
            try
            {
                var imageDefinitionXml = (string)state;
                GenerateImageInternal(imageDefinitionXml);
            }
            catch (Exception ex)
            {
                OnError(ex);
            }
            finally
            {
                Progress = 0;
                Busy = false;
                CancellationRequested = false;
            }
        }
        #endregion

        #region Event Raising Methods
        /// <summary>
        /// Raises an error event on the event monitor.
        /// </summary>
        /// <param name="ex">Exception object to be used to raise the error event.</param>
        private void OnError(Exception ex)
        {
            var e = new ErrorEventArgs(ex);
            RaiseEvent(ErrorOccurred, this, e);
        }

        /// <summary>
        /// Raises an image generated event on the event monitor.
        /// </summary>
        /// <param name="id">Id of the image generated (as given in the image definition).</param>
        /// <param name="imageDefinition">Image definition used to genrate the image/</param>
        /// <param name="image">Generated image.</param>
        private void OnImageGenerated(string id, string imageDefinition, Image image)
        {
            var e = new ImageGeneratedEventArgs(id, imageDefinition, image);
            RaiseEvent(ImageGenerated, this, e);
        }

        /// <summary>
        /// Raises a non-cancellable event.
        /// </summary>
        /// <typeparam name="T">Event arguments from the class EventArgs.</typeparam>
        /// <param name="handler">Event handler to be raised.</param>
        /// <param name="sender">Sender object to use for the event.</param>
        /// <param name="e">Event arguments.</param>
        private static void RaiseEvent<T>(
            EventHandler<T> handler,
            object sender,
            T e) where T : EventArgs
        {
            // The delegate is read once into a parameter, so an unsubscription between the null
            // check and the call cannot cause a null invocation.
            if (null != handler)
                handler(sender, e);
        }
        #endregion
    }
}
