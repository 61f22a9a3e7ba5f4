/*
 * Records the sequence of cameras visited while following a suspect. Each reported camera is
 * handled by the action queued beforehand through SetNextAction. The first entry is the home
 * camera, and the second-to-last entry is the one Back returns to.
 */
using System;
using System.Collections.Generic;

namespace SuspectTracking.Background
{
    internal class CameraHistory
    {
        private HistoryAction nextAction;
        private readonly List<Guid> cameras;

        public CameraHistory()
        {
            cameras = new List<Guid>();
        }

        public void SetNextAction(HistoryAction action)
        {
            nextAction = action;
        }

        /// <summary>
        /// The queued action is reset after every report, so a report without a SetNextAction call
        /// just before it starts a new history with that camera. Example: with [A], queuing Add and
        /// reporting B gives [A, B]; then queuing Remove and reporting A gives [A].
        /// </summary>
        public void ReportNewEntry(Guid cameraId)
        {
            switch (nextAction)
            {
                case HistoryAction.ClearHistory:
                    cameras.Clear();
                    cameras.Add(cameraId);
                    break;
                case HistoryAction.AddToHistory:
                    cameras.Add(cameraId);
                    break;
                case HistoryAction.RemoveFromHistory:
                    // The home entry is kept, so removal never empties the list.
                    if (cameras.Count > 1)
                    {
                        cameras.RemoveAt(cameras.Count - 1);
                    }
                    break;
            }

            nextAction = HistoryAction.ClearHistory;
        }

        public Guid GetHomeCamera()
        {
            if (cameras.Count > 0)
            {
                return cameras[0];
            }

            return Guid.Empty;
        }

        public Guid GetPreviousCamera()
        {
            if (cameras.Count > 1)
            {
                return cameras[cameras.Count - 2];
            }

            return Guid.Empty;
        }

        /// <summary>
        /// A history holding only the home camera counts as empty, because there is nothing to go
        /// back to.
        /// </summary>
        public bool IsEmpty()
        {
            return cameras.Count <= 1;
        }
    }
}
