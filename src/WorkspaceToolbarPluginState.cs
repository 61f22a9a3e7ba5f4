/*
 * Holds the overlay on/off flag shared by every toolbar instance; it starts as hidden.
 */
namespace SuspectTracking
{
    public static class WorkspaceToolbarPluginState
    {
        public static bool IsHidden { get; set; } = true;
    }
}
