/*
 * Holds the shared property key and the reference resolution against which overlay polygon
 * coordinates are scaled.
 */
namespace SuspectTracking.Utils
{
    internal class Constants
    {
        public const string SuspectTrackingDataKey = "SuspectTrackingData";
        public const int AbsoluteWidth = 1920;
        public const int AbsoluteHeight = 1080;
    }
}
