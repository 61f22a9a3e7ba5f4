/*
 * Adds a toolbar entry to the live and playback workspaces that turns the suspect tracking overlay
 * on and off. All instances share the on/off flag held in WorkspaceToolbarPluginState. Each
 * instance shows the opposite action as its title and broadcasts every change through
 * CrossPluginHandler so subscribers can react.
 */
using System;
using System.Collections.Generic;
using CustomDevelopment.Common.Wpf.UserControls.MessageBox;
using VideoOS.Platform;
using VideoOS.Platform.Client;

namespace SuspectTracking.Client
{
    public class SuspectTrackingWorkspaceToolbarPluginInstance : WorkSpaceToolbarPluginInstance
    {
        private const string Hide = "Turn Off Suspect Tracking";
        private const string Show = "Turn On Suspect Tracking";

        private Item window;

        public override void Init(Item window)
        {
            this.window = window;

            // The title names the action a click will perform, so a hidden overlay shows the
            // turn-on text.
            Title = WorkspaceToolbarPluginState.IsHidden ? Show : Hide;
        }

        public override void Activate()
        {
            // Without a valid license the flag stays unchanged and no change is broadcast.
            if (SuspectTrackingDefinition.SiteLicenseHandler.IsLicenseOk)
            {
                WorkspaceToolbarPluginState.IsHidden = !WorkspaceToolbarPluginState.IsHidden;
                Title = WorkspaceToolbarPluginState.IsHidden ? Show : Hide;

                // Fired after the title is updated and carries the new flag value.
                CrossPluginHandler.FireChange(this, new StateEventArgs() { IsHidden = WorkspaceToolbarPluginState.IsHidden });
            }
            else
            {
                WpfMessageBox.ShowWarning("No valid license found. Cannot activate Calbevia Suspect Tracking functionality.", "Warning!");
            }
        }

        public override void Close() { }
    }

    public class SuspectTrackingWorkspaceToolbarPlugin : WorkSpaceToolbarPlugin
    {
        public override Guid Id
        {
            get { return SuspectTrackingDefinition.SuspectTrackingWorkspaceToolbarPluginId; }
        }

        public override string Name
        {
            get { return "Suspect Tracking Workspace Toolbar Plugin"; }
        }

        /// <summary>
        /// Restricts the entry to the built-in live and playback workspaces, and only to their
        /// normal state.
        /// </summary>
        public override void Init()
        {
            // Set toolbar place:
            WorkSpaceToolbarPlaceDefinition.WorkSpaceIds = new List<Guid>
            {
                ClientControl.LiveBuildInWorkSpaceId,
                ClientControl.PlaybackBuildInWorkSpaceId
            };
            WorkSpaceToolbarPlaceDefinition.WorkSpaceStates = new List<WorkSpaceState>
            {
                WorkSpaceState.Normal
            };
        }

        public override WorkSpaceToolbarPluginInstance GenerateWorkSpaceToolbarPluginInstance()
        {
            return new SuspectTrackingWorkspaceToolbarPluginInstance();
        }

        public override void Close() { }
    }
}
