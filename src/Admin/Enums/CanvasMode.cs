/*
 * Two canvas modes: Edit drags existing corners, Draw adds points.
 */
namespace SuspectTracking.Admin.Enums
{
    internal enum CanvasMode
    {
        Edit,
        Draw,
    }
}
