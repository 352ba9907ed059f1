/*
 * Contract for a cancellable job that produces an image and reports feedback.
 */
using System.Drawing;

namespace SampleImageGenerator.Tasks
{
    internal interface ITask : IFeedbackable
    {
        Image Execute();
        void RequestCancellation();
    }
}
