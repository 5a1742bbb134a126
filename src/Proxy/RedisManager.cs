/*
 * Stores and reads JSON-serialized values in Redis through one connection that opens on first use
 * and is shared by every call. Writes serialize with JavaScriptSerializer, reads batch-fetch keys
 * and deserialize each value.
 */
namespace Calsarex.Redis.Proxy
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Linq;
    using System.Web.Script.Serialization;
    using StackExchange.Redis;

    public static class RedisManager
    {
        /// <summary>
        /// Connects only when first used, to the server named by the RedisServer app setting.
        /// </summary>
        private static readonly Lazy<ConnectionMultiplexer> connection = new Lazy<ConnectionMultiplexer>(() => ConnectionMultiplexer.Connect(ConfigurationManager.AppSettings["RedisServer"]));

        private static IDatabase Database
        {
            get
            {
                return connection.Value.GetDatabase();
            }
        }

        public static List<string> GetAllKeys()
        {
            // Keys come only from the first endpoint's server.
            var server = connection.Value.GetServer(connection.Value.GetEndPoints()[0]);
            return server.Keys(Database.Database).Select(p => (string)p).ToList();
        }

        public static Dictionary<string, T> GetItems<T>(List<string> keys)
        {
            var values = Database.StringGet(keys.Select(p => (RedisKey)p).ToArray());
            var items = new Dictionary<string, T>();
            // The batch reply is in key order, so index i pairs a key with its value; missing keys
            // are skipped, and a repeated key keeps its last value.
            for (int i = 0; i < keys.Count; i++)
            {
                if (!values[i].IsNull)
                {
                    items[keys[i]] = Deserialize<T>(values[i]);
                }
            }
            return items;
        }

        public static bool SetText(string key, string text)
        {
            // The text is JSON-encoded like any entity, so it is stored quoted.
            return SetEntity(key, text);
        }

        public static bool SetEntity<T>(string key, T entity)
        {
            return Database.StringSet(key, new JavaScriptSerializer().Serialize(entity));
        }

        public static void RemoveAll(List<string> keys)
        {
            Database.KeyDelete(keys.Select(p => (RedisKey)p).ToArray());
        }

        private static T Deserialize<T>(string value)
        {
            try
            {
                return new JavaScriptSerializer().Deserialize<T>(value);
            }
            catch (ArgumentException)
            {
                // Text that is not valid JSON comes back raw, and this cast throws unless T is
                // string.
                return (T)(object)value;
            }
        }
    }
}
