using System;

namespace RECentral
{
    internal static class EventHandlerExtensions
    {
        /// <summary>
        /// Invokes the handler when anything is registered.
        /// </summary>
        public static void Raise<T>(this EventHandler<T> handler, object sender, T e) where T : EventArgs
        {
            if (handler != null)
                handler(sender, e);
        }
    }
}
