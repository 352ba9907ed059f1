/*
 * Controls can subscribe to it, read its state and send requests without null checks. The empty
 * add and remove accessors keep no handler, so detaching a handler that was never attached is also
 * harmless. Busy false and Progress 0 describe an idle engine, so a control refreshed from it
 * enables its request buttons.
 */
using System;
using System.IO;
using SampleImageGenerator.Core.Events;

namespace SampleImageGenerator.Core
{
    /// <summary>
    /// Engine which does nothing: it is never busy, raises no events and ignores every request.
    /// </summary>
    internal class EmptyEngine : IEngine
    {
        public event EventHandler<EventArgs> BusyChanged { add { } remove { } }

        public event EventHandler<EventArgs> ProgressChanged { add { } remove { } }

        public event EventHandler<ImageGeneratedEventArgs> ImageGenerated { add { } remove { } }

        public event EventHandler<ErrorEventArgs> ErrorOccurred { add { } remove { } }

        public bool Busy
        {
            get { return false; }
        }

        public int Progress
        {
            get { return 0; }
        }

        public bool CancellationRequested
        {
            get { return false; }
        }

        public void GenerateImageBatchAsync(BatchModeOptions options)
        {
        }

        public void GenerateImageAsync(string xml)
        {
        }

        public void RequestCancellationAsync()
        {
        }
    }
}
