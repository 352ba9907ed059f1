using System;
using System.IO;
using SampleImageGenerator.Core.Events;

namespace SampleImageGenerator.Core
{
    /// <summary>
    /// Image generation engine as seen by the controls that listen to it.
    /// </summary>
    internal interface IEngine
    {
        event EventHandler<EventArgs> BusyChanged;

        event EventHandler<EventArgs> ProgressChanged;

        event EventHandler<ImageGeneratedEventArgs> ImageGenerated;

        event EventHandler<ErrorEventArgs> ErrorOccurred;

        bool Busy { get; }

        int Progress { get; }

        bool CancellationRequested { get; }

        void GenerateImageBatchAsync(BatchModeOptions options);

        void GenerateImageAsync(string xml);

        void RequestCancellationAsync();
    }
}
