/*
 * Relays overlay visibility changes from the toolbar to whatever handlers are attached to the
 * static StateChanged delegate.
 */
using System;

namespace SuspectTracking
{
    public class CrossPluginHandler
    {
        public static EventHandler<StateEventArgs> StateChanged;

        public static void FireChange<T>(object sender, T e) where T : EventArgs
        {
            // Arguments of any other type are dropped without notice, and having no subscribers is
            // allowed.
            if (e is StateEventArgs stateChangedEventArgs)
                StateChanged?.Invoke(sender, stateChangedEventArgs);
        }
    }
}
