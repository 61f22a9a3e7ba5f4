/*
 * Three history operations: clear it, add to it, remove from it.
 */
namespace SuspectTracking.Background
{
    internal enum HistoryAction
    {
        ClearHistory,
        AddToHistory,
        RemoveFromHistory,
    }
}
