// Stand-in for Prism 4.1's interaction requests (Microsoft.Practices.Prism.Interactivity.InteractionRequest).
using System;
using System.Windows.Interactivity;

namespace Microsoft.Practices.Prism.Interactivity.InteractionRequest
{
    public class Notification
    {
        public string Title { get; set; }
        public object Content { get; set; }
    }

    public class Confirmation : Notification
    {
        public bool Confirmed { get; set; }
    }

    public class InteractionRequestedEventArgs : EventArgs
    {
        public InteractionRequestedEventArgs(Notification context, Action callback)
        {
            Context = context;
            Callback = callback;
        }

        public Notification Context { get; private set; }
        public Action Callback { get; private set; }
    }

    /// <summary>
    /// Asks the view to interact with the user; the callback runs when the interaction ends.
    /// </summary>
    public class InteractionRequest<T> where T : Notification
    {
        public event EventHandler<InteractionRequestedEventArgs> Raised;

        public void Raise(T context, Action<T> callback)
        {
            var handler = Raised;
            if (handler != null) handler(this, new InteractionRequestedEventArgs(context, () => callback(context)));
        }
    }

    /// <summary>
    /// Fires on the Raised event of the interaction request it is bound to.
    /// </summary>
    public class InteractionRequestTrigger : EventTrigger
    {
        protected override string GetEventName()
        {
            return "Raised";
        }
    }
}
