// Replacement for the maker's shared library (CustomDevelopment.Common): small helpers, the
// serializer handed on to Newtonsoft.Json.
using System;
using System.Collections.Concurrent;
using Newtonsoft.Json;
using VideoOS.Platform;

namespace CustomDevelopment.Common
{
    public static class ConcurrentDictionaryExtensions
    {
        /// <summary>
        /// Adds the value, or replaces the one already under the key.
        /// </summary>
        public static void AddOrUpdate<TKey, TValue>(this ConcurrentDictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            dictionary.AddOrUpdate(key, value, (k, old) => value);
        }
    }
}

namespace CustomDevelopment.Common.Helpers
{
    public static class Serializer
    {
        public static string Serialize<T>(T value)
        {
            return JsonConvert.SerializeObject(value);
        }

        public static T Deserialize<T>(string value)
        {
            return JsonConvert.DeserializeObject<T>(value);
        }
    }
}

namespace CustomDevelopment.Common.Helpers.VideoOSUtil
{
    public static class FQIDFactory
    {
        public static FQID Create(Guid objectId, Guid kind)
        {
            return new FQID { ObjectId = objectId, Kind = kind };
        }
    }
}
