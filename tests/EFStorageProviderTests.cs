/*
 * Tests the database-backed provider against a SQLite file. Each test gets an emptied table and a
 * provider that has already stored the Home strings Hello and World. Rows written straight to the
 * table through insert let a test tell whether a lookup came from the provider's cache or from the
 * database.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using EditAnyString.EFStorage.Domain;
using EditAnyString.EFStorage.Providers;
using EditAnyString.Models;
using EditAnyString.Providers;
using Xunit;

namespace EditAnyString.Tests
{
    /// <summary>
    /// Skips a test where the native SQLite library can't load.
    /// </summary>
    public class X64FactAttribute : FactAttribute
    {
        /// <summary>
        /// Marks the test as skipped, not failed, on any process architecture other than x64.
        /// </summary>
        public X64FactAttribute()
        {
            if (RuntimeInformation.ProcessArchitecture != Architecture.X64)
            {
                Skip = "The native SQLite library loads on x64 only.";
            }
        }
    }

    /// <summary>
    /// All on one database file, so run one at a time (the tests of one class do).
    /// </summary>
    public class EFStorageProviderTests
    {
        /// <summary>
        /// Clear comes from Dictionary. Remove needs an explicit implementation because
        /// Dictionary's own Remove returns bool. Set ignores duration.
        /// </summary>
        private class Cache : Dictionary<string, object>, IEASCacheProvider
        {
            public object Get(string key)
            {
                object value;
                return TryGetValue(key, out value) ? value : null;
            }

            public void Set(string key, object value, int duration)
            {
                this[key] = value;
            }

            void IEASCacheProvider.Remove(string key)
            {
                Remove(key);
            }
        }

        private readonly EFStorageProvider _provider;

        /// <summary>
        /// xUnit builds a new instance for each test, so this runs before every test. It creates
        /// the schema from the script, deletes rows left by earlier tests, then stores Hello and
        /// World through a provider with an empty cache.
        /// </summary>
        public EFStorageProviderTests()
        {
            DbProviderFactories.RegisterFactory("System.Data.SQLite.EF6", System.Data.SQLite.EF6.SQLiteProviderFactory.Instance);
            execute(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "EFStorage.sql")));
            execute("DELETE FROM EAS_EditableStringSet");
            _provider = new EFStorageProvider(new Cache());
            _provider.StoreEASData(source("Home", "Hello", "World"));
        }

        private static void execute(string sql, params object[] values)
        {
            using (var container = new EFStorageContainer())
            {
                container.ExecuteStoreCommand(sql, values);
            }
        }

        /// <summary>
        /// Adds a row behind the provider's back.
        /// </summary>
        private static void insert(string context, string value)
        {
            // Gives the row the key that a string with no index would get, so the row answers
            // GetString for that context and text with a null index.
            execute("INSERT INTO EAS_EditableStringSet ([Key], [Context], [Value]) VALUES ({0}, {1}, {2})",
                EditableString.GetKey(context, value, null), context, value);
        }

        private static EditableStringDictionary source(string context, params string[] values)
        {
            var list = values.Select(x => new EditableString(EditableString.GetKey(context, x, null), context, null, x));
            return new EditableStringDictionary { { context, list.ToList<EditableString>() } };
        }

        [X64Fact]
        public void StoreEASDataAddsOnlyAbsentKeys()
        {
            // Hello and World are already stored, so nothing is added. The two equal About strings
            // share one key and count once, giving 1, which leaves three rows.
            Assert.Equal(0, _provider.StoreEASData(source("Home", "Hello", "World")));
            Assert.Equal(1, _provider.StoreEASData(source("About", "Twice", "Twice")));

            int total;
            _provider.Search(null, null, null, 0, 10, out total);
            Assert.Equal(3, total);
        }

        [X64Fact]
        public void GetStringFindsAStoredString()
        {
            // Context matching is case-sensitive here, and a null index does not match index 1.
            Assert.Null(_provider.GetString("home", "World", null));
            Assert.Equal("World", _provider.GetString("Home", "World", null).Value);
            Assert.Null(_provider.GetString("Home", "World", 1));
        }

        [X64Fact]
        public void GetStringServesAContextFromTheCacheUntilItIsEvicted()
        {
            // This first lookup caches the Home context, so the row inserted next stays invisible
            // to GetString.
            _provider.GetString("Home", "Hello", null);
            insert("Home", "Later");
            Assert.Null(_provider.GetString("Home", "Later", null));

            // A successful Update drops the cached context, so the next lookup reads the database
            // and sees Later.
            Assert.True(_provider.Update(EditableString.GetKey("Home", "World", null), "Earth"));
            Assert.NotNull(_provider.GetString("Home", "Later", null));

            insert("Home", "Latest");
            // A store that adds nothing leaves the cache alone. A store that adds a string, even
            // in another context, drops the cached Home entry too.
            Assert.Equal(0, _provider.StoreEASData(source("Home", "Hello")));
            Assert.Null(_provider.GetString("Home", "Latest", null));
            Assert.Equal(1, _provider.StoreEASData(source("About", "New")));
            Assert.NotNull(_provider.GetString("Home", "Latest", null));
        }

        [X64Fact]
        public void SearchCombinesFiltersCountsAndPagesInKeyOrder()
        {
            _provider.StoreEASData(source("About", "Hello there", "Bye"));
            var keys = new[] { "Hello", "World" }.Select(x => EditableString.GetKey("Home", x, null)).OrderBy(x => x).ToList();
            int total;

            // A value filter of one space still matches both Home strings, so a blank value does
            // not filter. Page 1 of size 1 holds the second key in ascending order.
            var page = _provider.Search(null, "Home", " ", 1, 1, out total);
            Assert.Equal(2, total);
            Assert.Equal(keys[1], Assert.Single(page).Key);

            // Filters combine: "Abo" keeps the About strings, and the value filter keeps only the
            // one with Hello in it.
            page = _provider.Search(null, "Abo", "Hello", 0, 10, out total);
            Assert.Equal("Hello there", Assert.Single(page).Value);

            // keys[0] belongs to Home, so with the About context filter nothing matches and total
            // is 0.
            page = _provider.Search(keys[0], "About", null, 0, 10, out total);
            Assert.Empty(page);
            Assert.Equal(0, total);
        }

        [X64Fact]
        public void GetByKeyFindsAString()
        {
            Assert.Equal("Hello", _provider.GetByKey(EditableString.GetKey("Home", "Hello", null)).Value);
        }

        [X64Fact]
        public void UpdateChangesTheStoredText()
        {
            var key = EditableString.GetKey("Home", "Hello", null);

            Assert.True(_provider.Update(key, "Hi"));
            // The test expects false for key + 1; the later read shows that the first update held.
            Assert.False(_provider.Update(key + 1, "Hi"));

            Assert.Equal("Hi", _provider.GetByKey(key).Value);
        }
    }
}
