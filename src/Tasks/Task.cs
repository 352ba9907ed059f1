/*
 * Base for tasks. It holds the Feedback event and a cancellation flag that RequestCancellation
 * sets and subclasses read through CancellationRequested, while each subclass supplies Execute.
 */
using System;
using System.Drawing;

namespace SampleImageGenerator.Tasks
{
    internal abstract class Task : ITask
    {
        public event EventHandler<FeedbackEventArgs> Feedback;

        public virtual void RequestCancellation()
        {
            CancellationRequested = true;
        }

        protected bool CancellationRequested
        {
            get;
            private set;
        }

        public abstract Image Execute();

        protected void OnFeedback(string message)
        {
            // Copying the delegate to a local means an unsubscribe between the null check and the
            // call cannot leave it null.
            EventHandler<FeedbackEventArgs> handler = Feedback;
            if (handler != null)
            {
                FeedbackEventArgs e = new FeedbackEventArgs(message);
                handler(this, e);
            }
        }
    }
}
