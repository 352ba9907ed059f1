using System;

using SampleImageGenerator.Tasks;


namespace SampleImageGenerator.Factories
{
   /// <summary>
   /// Contains all the base factory stuff.
   /// </summary>
   internal class Factory : IFeedbackable
   {
      #region IFeedbackable Implementation

      /// <summary>
      /// Subscribe to receive factory messages.
      /// </summary>
      public event EventHandler<FeedbackEventArgs> Feedback;

      /// <summary>
      /// Raise the Feedback event.
      /// </summary>
      /// <param name="message"></param>
      protected virtual void OnFeedback(string message)
      {
         // Copying the delegate to a local first means a listener unsubscribing on another thread
         // between the null check and the call cannot cause a null reference.
         var handler = this.Feedback;
         // With no subscribers the message is dropped and no event args are built.
         if (handler != null)
         {
            var e = new FeedbackEventArgs(message);
            handler(this, e);
         }
      }

      #endregion
   }
}
