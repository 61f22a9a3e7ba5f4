/*
 * Checks that camera zone polygons survive a round trip: a list of CustomPolygonData is saved on a
 * camera Item and read back through that camera's FQID, and the fields of each entry are compared
 * in order. The second test expects null both for a camera with nothing saved and for a null Item.
 */
using System;
using System.Collections.Generic;
using SuspectTracking.Models;
using SuspectTracking.Utils;
using VideoOS.Platform;
using Xunit;

namespace SuspectTracking.Tests
{
    public class ZoneStorageTests
    {
        /// <summary>
        /// A new Guid gives each test its own camera ObjectId.
        /// </summary>
        private static Item NewCamera()
        {
            return new Item(new FQID { ObjectId = Guid.NewGuid(), Kind = Kind.Camera }, "Entrance");
        }

        [Fact]
        public void SavedZones_ReadBackThroughTheCameraFqid()
        {
            var camera = NewCamera();
            var zones = new List<CustomPolygonData>
            {
                new CustomPolygonData
                {
                    PolygonId = Guid.NewGuid(), Geometry = "M10,10L200,10L200,150z",
                    Points = new List<string> { "10,10", "200,10", "200,150" },
                    CameraId = Guid.NewGuid(), CameraName = "Hall"
                },
                new CustomPolygonData
                {
                    PolygonId = Guid.NewGuid(), Geometry = "M500,500L700,520L650,800z",
                    Points = new List<string> { "500,500", "700,520", "650,800" }
                },
            };

            camera.SaveSuspectTrackingDataAssociatedProperty(zones);
            var read = camera.FQID.GetAssociatedPropertySuspectTrackingData();

            Assert.Equal(2, read.Count);
            for (int i = 0; i < zones.Count; i++)
            {
                Assert.Equal(zones[i].PolygonId, read[i].PolygonId);
                Assert.Equal(zones[i].Geometry, read[i].Geometry);
                // Assert.Equal compares the two lists element by element, not by reference.
                Assert.Equal(zones[i].Points, read[i].Points);
                // For the second zone this compares values it never set, so unset fields must also
                // read back unchanged.
                Assert.Equal(zones[i].CameraId, read[i].CameraId);
                Assert.Equal(zones[i].CameraName, read[i].CameraName);
            }
        }

        [Fact]
        public void NothingSavedOrNullCamera_ReadsNull()
        {
            Assert.Null(NewCamera().GetAssociatedPropertySuspectTrackingData());

            Item noCamera = null;
            // C# allows an extension method to be called on a null receiver, so the test fails
            // only if the method itself throws.
            noCamera.SaveSuspectTrackingDataAssociatedProperty(new List<CustomPolygonData>());
            Assert.Null(noCamera.GetAssociatedPropertySuspectTrackingData());
        }
    }
}
