/*
 * Declares the event through which objects report progress messages.
 */
using System;

namespace SampleImageGenerator.Tasks
{
    internal interface IFeedbackable
    {
        event EventHandler<FeedbackEventArgs> Feedback;
    }
}
