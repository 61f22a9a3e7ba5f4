/*
 * Stores and loads a camera's zone list as one serialized value in the camera's associated
 * properties, which are looked up under the configuration tab plugin's id. Saving and loading both
 * go through GetProperties, so a null camera item behaves the same way in each.
 */
using System.Collections.Generic;
using VideoOS.Platform;
using SuspectTracking.Models;
using VideoOS.Platform.Admin;
using CustomDevelopment.Common.Helpers;

namespace SuspectTracking.Utils
{
    public static class Extensions
    {
        public static void SaveSuspectTrackingDataAssociatedProperty(this Item cameraItem, List<CustomPolygonData> data)
        {
            var properties = GetProperties(cameraItem);

            // With a null camera item, or no properties returned for it, nothing is saved and no
            // error is raised.
            if (properties != null)
            {
                // Replaces any previously stored list for the camera as a whole.
                properties.Properties[Constants.SuspectTrackingDataKey] = Serializer.Serialize(data);
                properties.Save();
            }
        }

        public static List<CustomPolygonData> GetAssociatedPropertySuspectTrackingData(this Item cameraItem)
        {
            var properties = GetProperties(cameraItem);

            if (properties != null)
            {
                // Null means no list was ever saved for this camera, which is distinct from a
                // saved empty list.
                if (!properties.Properties.TryGetValue(Constants.SuspectTrackingDataKey, out var property))
                {
                    return null;
                }

                return Serializer.Deserialize<List<CustomPolygonData>>(property);
            }

            return null;
        }

        public static List<CustomPolygonData> GetAssociatedPropertySuspectTrackingData(this FQID cameraFqid)
        {
            // Wraps the id in an item with an empty name, used only to look up its properties.
            Item cameraItem = new Item(cameraFqid, "");
            return cameraItem.GetAssociatedPropertySuspectTrackingData();
        }

        private static AssociatedProperties GetProperties(Item cameraItem)
        {
            if (cameraItem == null)
            {
                return null;
            }

            // get properties associated with the camera
            return Configuration.Instance.GetAssociatedProperties(cameraItem, SuspectTrackingDefinition.CameraConfigurationTabPluginId);
        }
    }
}
