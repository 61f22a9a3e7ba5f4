using System;
using SuspectTracking.Background;
using Xunit;

namespace SuspectTracking.Tests
{
    /// <summary>
    /// The history of one tile, driven as the overlay drives it: the action is set before the
    /// switch, and the new camera is reported when its viewer appears.
    /// </summary>
    public class CameraHistoryTests
    {
        private readonly Guid home = Guid.NewGuid();
        private readonly Guid second = Guid.NewGuid();
        private readonly Guid third = Guid.NewGuid();

        private static void Switch(CameraHistory history, HistoryAction action, Guid camera)
        {
            history.SetNextAction(action);
            history.ReportNewEntry(camera);
        }

        [Fact]
        public void Follow_AddsAndBack_NeverRemovesTheFirstCamera()
        {
            var history = new CameraHistory();
            // The first camera is reported with no action set. It becomes the home camera and is
            // not itself a history entry, so the history starts empty.
            history.ReportNewEntry(home);
            Assert.True(history.IsEmpty());

            Switch(history, HistoryAction.AddToHistory, second);
            Switch(history, HistoryAction.AddToHistory, third);
            // The previous camera is the one shown before the current third camera, not the home
            // camera.
            Assert.Equal(second, history.GetPreviousCamera());

            Switch(history, HistoryAction.RemoveFromHistory, second);
            Assert.Equal(home, history.GetPreviousCamera());
            // Going back to the home camera takes the last entry and empties the history.
            Switch(history, HistoryAction.RemoveFromHistory, home);
            Assert.True(history.IsEmpty());
            // A back step on an empty history must not throw or lose the home camera.
            Switch(history, HistoryAction.RemoveFromHistory, home);
            Assert.Equal(home, history.GetHomeCamera());
        }

        [Fact]
        public void Home_AndUnflaggedChange_ClearTheHistory()
        {
            var history = new CameraHistory();
            history.ReportNewEntry(home);
            Switch(history, HistoryAction.AddToHistory, second);

            Switch(history, HistoryAction.ClearHistory, home);
            Assert.True(history.IsEmpty());
            Assert.Equal(home, history.GetHomeCamera());

            Switch(history, HistoryAction.AddToHistory, second);
            // A camera change with no action set first counts as a fresh start. The history clears
            // and that camera becomes home.
            history.ReportNewEntry(third);
            Assert.True(history.IsEmpty());
            Assert.Equal(third, history.GetHomeCamera());
        }
    }
}
