/*
 * Carries the new overlay visibility flag, where true means hidden.
 */
using System;

namespace SuspectTracking
{
    public class StateEventArgs : EventArgs
    {
        public bool IsHidden { get; set; }
    }
}
