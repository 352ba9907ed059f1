/*
 * Builds one image from a seed. The seed is passed to three factories to pick a noise module, a
 * renderer and a palette, and the renderer then draws a fixed square region at the requested size.
 * While the task runs, each factory's feedback messages are relayed through the task's own
 * Feedback event. The finally block removes those subscriptions even if a factory or the render
 * throws.
 */
using System;
using System.Drawing;
using LibNoise;
using SampleImageGenerator.Factories;
using SampleImageGenerator.Rendering;

namespace SampleImageGenerator.Tasks
{
    internal class ImageGeneratorTask : Task
    {
        private int m_seed;
        private Size m_imageSize;

        public ImageGeneratorTask(Size imageSize, int seed) 
        {
            m_imageSize = imageSize;
            m_seed = seed;
        }

        public override Image Execute()
        {
            // These are declared null outside the try so finally can unsubscribe whichever
            // factories were created before a failure. Factories that were never reached stay null
            // and are skipped.
            ModuleFactory moduleFactory = null;
            RendererFactory rendererFactory = null;
            PaletteFactory paletteFactory = null;
            try
            {
                OnFeedback(String.Format("Generating image {0}", m_seed));

                moduleFactory = new ModuleFactory();
                // Subscribing before GetModule lets messages raised while the module is being
                // chosen reach the task's listeners.
                AddFeedbackHandler(moduleFactory);
                IModule module = moduleFactory.GetModule(m_seed);

                rendererFactory = new RendererFactory();
                AddFeedbackHandler(rendererFactory);
                IRenderer renderer = rendererFactory.GetRenderer(m_seed);

                paletteFactory = new PaletteFactory();
                AddFeedbackHandler(paletteFactory);
                IPalette palette = paletteFactory.GetPalette(m_seed);

                // The region spans -2 to 2 on both axes: it starts at (-2,-2) and has width 4 and
                // height 4.
                RectangleF region = new RectangleF(-2, -2, 4, 4);
                string msg = String.Format("Rendering region {0} to image of size {1}", region, m_imageSize);
                OnFeedback(msg);
                Image image = renderer.Render(module, palette, region, m_imageSize);
                return image;
            }
            finally
            {
                RemoveFeedbackHandler(moduleFactory);
                RemoveFeedbackHandler(paletteFactory);
                RemoveFeedbackHandler(rendererFactory);
            }
        }

        private void AddFeedbackHandler(Factory factory)
        {
            if (factory != null) {
                factory.Feedback += FactoryFeedbackHandler;
            }
        }

        private void RemoveFeedbackHandler(Factory factory)
        {
            if (factory != null) {
                factory.Feedback -= FactoryFeedbackHandler;
            }
        }

        private void FactoryFeedbackHandler(object sender, FeedbackEventArgs e)
        {
            // Re-raises the message with this task as sender, so listeners see factory messages as
            // coming from the task.
            OnFeedback(e.Message);
        }
    }
}
