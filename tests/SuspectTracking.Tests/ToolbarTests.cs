using System;
using System.Collections.Generic;
using SuspectTracking.Client;
using VideoOS.Platform.Client;
using Xunit;

namespace SuspectTracking.Tests
{
    /// <summary>
    /// One class, so the tests that touch the static toolbar state and relay never run at once.
    /// </summary>
    public class ToolbarTests
    {
        [Fact]
        public void Toolbar_PlacesItselfInLiveAndPlaybackWorkspaces()
        {
            var plugin = new SuspectTrackingWorkspaceToolbarPlugin();
            plugin.Init();

            Assert.Equal(new List<Guid> { ClientControl.LiveBuildInWorkSpaceId, ClientControl.PlaybackBuildInWorkSpaceId },
                plugin.WorkSpaceToolbarPlaceDefinition.WorkSpaceIds);
            Assert.Equal(new List<WorkSpaceState> { WorkSpaceState.Normal }, plugin.WorkSpaceToolbarPlaceDefinition.WorkSpaceStates);
        }

        [Fact]
        public void Activate_WithoutLicence_ChangesNothingAndTellsNobody()
        {
            var instance = new SuspectTrackingWorkspaceToolbarPlugin().GenerateWorkSpaceToolbarPluginInstance();
            // Init is given no window. No licence is set up anywhere in this test.
            instance.Init(null);
            Assert.Equal("Turn On Suspect Tracking", instance.Title);

            var told = false;
            EventHandler<StateEventArgs> listener = (sender, e) => told = true;
            CrossPluginHandler.StateChanged += listener;
            try
            {
                // Without a licence, Activate must leave the state hidden, keep the "Turn On"
                // title and fire no event.
                instance.Activate();
            }
            finally
            {
                // The relay's event is static, so the handler is removed even when Activate
                // throws. Otherwise it would fire in later tests.
                CrossPluginHandler.StateChanged -= listener;
            }

            Assert.True(WorkspaceToolbarPluginState.IsHidden);
            Assert.Equal("Turn On Suspect Tracking", instance.Title);
            Assert.False(told);
        }

        [Fact]
        public void FireChange_HandsOnStateEventArgsOnly()
        {
            var received = new List<bool>();
            EventHandler<StateEventArgs> listener = (sender, e) => received.Add(e.IsHidden);
            CrossPluginHandler.StateChanged += listener;
            try
            {
                CrossPluginHandler.FireChange(this, new StateEventArgs { IsHidden = false });
                // Plain EventArgs must be dropped by the relay. Only the StateEventArgs reaches
                // the listener, so exactly one value is expected.
                CrossPluginHandler.FireChange(this, EventArgs.Empty);
            }
            finally
            {
                CrossPluginHandler.StateChanged -= listener;
            }

            Assert.Equal(new List<bool> { false }, received);
        }
    }
}
