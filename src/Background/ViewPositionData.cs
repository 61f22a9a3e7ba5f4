using System;

namespace SuspectTracking.Background
{
    /// <summary>
    /// A tile's position: its index in the grid of the window that holds it. Used as a dictionary
    /// key, so two positions are equal when both index and window are.
    /// </summary>
    public class ViewPositionData
    {
        public int Index { get; set; }
        public Guid WindowId { get; set; }

        public override bool Equals(object obj)
        {
            return obj is ViewPositionData other && Index == other.Index && WindowId == other.WindowId;
        }

        public override int GetHashCode()
        {
            return (Index * 397) ^ WindowId.GetHashCode();
        }
    }
}
