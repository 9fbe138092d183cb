// Stand-in for the MonkeyCache.SQLite package: a key/value cache with expiry, kept in a SQLite
// file in the local application-data folder named by ApplicationId (through sqlite-net-pcl).
using System;
using System.IO;
using Newtonsoft.Json;
using SQLite;

namespace MonkeyCache.SQLite
{
    public class Barrel
    {
        class Entry
        {
            [PrimaryKey]
            public string Id { get; set; }
            public string Contents { get; set; }
            public DateTime ExpirationDate { get; set; }
        }

        static Barrel current;
        readonly SQLiteConnection db;

        public static string ApplicationId { get; set; }

        public static Barrel Current => current ?? (current = new Barrel());

        Barrel()
        {
            if (string.IsNullOrWhiteSpace(ApplicationId))
                throw new InvalidOperationException("Barrel.ApplicationId must be set before Barrel.Current is used.");
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), ApplicationId);
            Directory.CreateDirectory(folder);
            db = new SQLiteConnection(Path.Combine(folder, "Barrel.sqlite"));
            db.CreateTable<Entry>();
        }

        public bool IsExpired(string key)
        {
            lock (db)
            {
                var entry = db.Find<Entry>(key);
                return entry == null || entry.ExpirationDate < DateTime.UtcNow;
            }
        }

        /// <summary>
        /// The stored JSON text for a string, else the JSON read as T; default when the key is
        /// missing or expired.
        /// </summary>
        public T Get<T>(string key)
        {
            string contents;
            lock (db)
            {
                var entry = db.Find<Entry>(key);
                // An expired entry gives default here, whereas MonkeyCache's Get still returns it
                // until it is emptied; callers that check IsExpired first see no difference.
                if (entry == null || entry.ExpirationDate < DateTime.UtcNow)
                    return default(T);
                contents = entry.Contents;
            }
            if (typeof(T) == typeof(string))
                return (T)(object)contents;
            return JsonConvert.DeserializeObject<T>(contents);
        }

        public void Add<T>(string key, T data, TimeSpan expireIn)
        {
            var entry = new Entry { Id = key, Contents = JsonConvert.SerializeObject(data), ExpirationDate = DateTime.UtcNow.Add(expireIn) };
            lock (db)
                db.InsertOrReplace(entry);
        }

        public void Empty(params string[] key)
        {
            lock (db)
                foreach (var k in key)
                    db.Delete<Entry>(k);
        }
    }
}
