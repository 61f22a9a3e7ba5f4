/*
 * Adds a tab to camera items in the administration client that is always visible and hosts a
 * polygon builder control for the selected camera. Init and Close do nothing, so the tab keeps no
 * state of its own.
 */
using System;
using System.Drawing;
using SuspectTracking.Admin.TabControls;
using VideoOS.Platform;
using VideoOS.Platform.Admin;

namespace SuspectTracking.Admin
{
    public class CameraConfigurationTabPlugin : TabPlugin
    {
        public override Guid AssociatedKind => Kind.Camera;

        public override Guid Id
        {
            get { return SuspectTrackingDefinition.CameraConfigurationTabPluginId; }
        }

        public override Image Icon
        {
            get { return SuspectTrackingDefinition.TreeNodeImage; }
        }

        public override string Name
        {
            get { return "Milestone Suspect Tracking"; }
        }

        public override void Init()
        {
        }

        public override void Close()
        {
        }

        /// <summary>
        /// Each call builds a new control bound to the camera item it is given.
        /// </summary>
        public override TabUserControl GenerateUserControl(Item item)
        {
            return new PolygonBuilderTabControl(item);
        }

        public override bool IsVisible(Item associatedItem)
        {
            return true;
        }
    }
}
