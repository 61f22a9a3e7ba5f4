// Replacement for the maker's shared library (CustomDevelopment.Common), which can't be had. This
// class stands for the licence server, so it always refuses: nothing turns a licence on.
using System;
using System.Collections.ObjectModel;
using VideoOS.Platform.License;

namespace CustomDevelopment.Common.Handlers.Single
{
    public class SiteLicenceModel
    {
        public Guid PluginId { get; set; }
        public string Name { get; set; }
        public string LicenceId { get; set; }
    }

    public class SiteLicenseHandler
    {
        private readonly SiteLicenceModel model;

        public SiteLicenseHandler(SiteLicenceModel model)
        {
            this.model = model;
        }

        public bool IsLicenseOk
        {
            get { return false; }
        }

        public string GetErrorMessage()
        {
            return $"No licence found for {model.Name}.";
        }

        public string GetWarningMessage()
        {
            return string.Empty;
        }

        /// <summary>
        /// The one licence request the plug-in hands the client.
        /// </summary>
        public Collection<LicenseInformation> GetLicenseInformations()
        {
            return new Collection<LicenseInformation>
            {
                new LicenseInformation { PluginId = model.PluginId, Name = model.Name, LicenseId = model.LicenceId }
            };
        }

        public void Close()
        {
        }
    }
}
