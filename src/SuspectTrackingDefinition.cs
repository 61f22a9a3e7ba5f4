/*
 * Registers the plugin with the platform. Init configures logging and, depending on whether it
 * runs in the Smart Client or Administration environment, creates either the background and
 * toolbar plugins or the camera configuration tab. The license handler is created lazily on first
 * use and shared by every caller of SiteLicenseHandler. Init checks the license once and reports
 * problems, and Close empties the plugin lists and closes the handler.
 */
using CustomDevelopment.Common.Handlers.Single;
using SuspectTracking.Admin;
using SuspectTracking.Client;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using Common.Logging;
using VideoOS.Platform;
using VideoOS.Platform.Admin;
using VideoOS.Platform.Background;
using VideoOS.Platform.Client;
using VideoOS.Platform.License;
using CustomDevelopment.Common.Logging;
using SuspectTracking.Background;

namespace SuspectTracking
{
    public class SuspectTrackingDefinition : PluginDefinition
    {
        /// <summary>
        /// Backing field for SiteLicenseHandler; it stays null until the property is first read.
        /// </summary>
        private static SiteLicenseHandler instance;

        /// <summary>
        /// Init fills these lists according to the environment, and the collection properties
        /// expose them. In any other environment they stay empty.
        /// </summary>
        private readonly List<TabPlugin> tabPlugins = new List<TabPlugin>();
        private readonly List<BackgroundPlugin> backgroundPlugins = new List<BackgroundPlugin>();
        private readonly List<WorkSpaceToolbarPlugin> workSpaceToolbarPlugins = new List<WorkSpaceToolbarPlugin>();

        private static readonly Image treeNodeImage = Properties.Resources.calbevialogo.ToBitmap();
        internal static Guid SuspectTrackingPluginId = new Guid("58f2b89c-adf4-4a4e-8201-ac2e0c250b83");
        internal static Guid SuspectTrackingKind = new Guid("2330ca7d-091a-42d9-ac41-666f13a6c650");
        internal static Guid CameraConfigurationTabPluginId = new Guid("65db0019-bd09-4458-88a3-f63e3972b780");
        internal static Guid SuspectTrackingBackgroundPluginId = new Guid("D54ABCC1-5F5D-420B-802A-82548004D727");
        internal static Guid SuspectTrackingWorkspaceToolbarPluginId = new Guid("430C5369-E8FC-4EBD-AF1D-3BEE87703A12");
        internal static readonly string pluginName = "Calbevia Suspect Tracking";

        public static SiteLicenseHandler SiteLicenseHandler
        {
            // We are using a property, so the handler only gets initialized if required.
            get
            {
                // The first read builds the handler, so reading the property anywhere creates it
                // if needed.
                if (instance == null)
                {
                    instance = new SiteLicenseHandler(
                        new SiteLicenceModel
                        {
                            PluginId = SuspectTrackingPluginId,
                            Name = pluginName,
                            LicenceId = "SuspectTracking"
                        });
                }
                return instance;
            }
        }

        internal static Image TreeNodeImage { get { return treeNodeImage; } }

        public override void Init()
        {
            if (EnvironmentManager.Instance.EnvironmentType == EnvironmentType.SmartClient)
            {
                Logger.ConfigureLogger(pluginName, LoggerType.Calbevia, MipEnvironmentType.SmartClient);

                backgroundPlugins.Add(new SuspectTrackingBackgroundPlugin());
                workSpaceToolbarPlugins.Add(new SuspectTrackingWorkspaceToolbarPlugin());
            }

            if (EnvironmentManager.Instance.EnvironmentType == EnvironmentType.Administration)
            {
                Logger.ConfigureLogger(pluginName, LoggerType.Calbevia, MipEnvironmentType.Administration);

                tabPlugins.Add(new CameraConfigurationTabPlugin());
            }

            // Runs in every environment, after the plugins for that environment are registered.
            CheckLicenseStatus();
        }

        public override void Close()
        {
            tabPlugins.Clear();
            backgroundPlugins.Clear();
            workSpaceToolbarPlugins.Clear();

            // Reading the property here creates a handler if none was made earlier.
            SiteLicenseHandler.Close();
        }

        public override Guid Id
        {
            get { return SuspectTrackingPluginId; }
        }
        public override string Name
        {
            get { return pluginName; }
        }
        public override string Manufacturer
        {
            get { return "Calbevia A/S"; }
        }
        public override string VersionString
        {
            get { return "1.1.9.0"; }
        }
        public override Image Icon
        {
            get { return treeNodeImage; }
        }

        public override ICollection<TabPlugin> TabPlugins
        {
            get { return tabPlugins; }
        }
        public override List<BackgroundPlugin> BackgroundPlugins
        {
            get { return backgroundPlugins; }
        }
        public override List<WorkSpaceToolbarPlugin> WorkSpaceToolbarPlugins
        {
            get { return workSpaceToolbarPlugins; }
        }

        private void CheckLicenseStatus()
        {
            // An error message takes precedence. A warning is looked up only when there is no
            // error, and the icon changes to match.
            var message = SiteLicenseHandler.GetErrorMessage();
            var iconToUse = MessageBoxIcon.Error;
            if (string.IsNullOrEmpty(message))
            {
                message = SiteLicenseHandler.GetWarningMessage();
                iconToUse = MessageBoxIcon.Warning;
            }

            if (!string.IsNullOrEmpty(message))
            {
                // Logged as an error even when the message came from the warning lookup.
                Logger.LogError(message);

                if (EnvironmentManager.Instance.EnvironmentType == EnvironmentType.Administration ||
                    EnvironmentManager.Instance.EnvironmentType == EnvironmentType.SmartClient)
                {
                    // Shown on a worker thread, so Init returns without waiting for the dialog to
                    // be dismissed.
                    Task.Run(() => MessageBox.Show(message, Name, MessageBoxButtons.OK, iconToUse));
                }
            }
        }

        public override Collection<LicenseInformation> PluginLicenseRequest
        {
            get
            {
                // Forwards the handler's license information so the platform can list what the
                // plugin requests.
                return SiteLicenseHandler.GetLicenseInformations();
            }
        }
    }
}
