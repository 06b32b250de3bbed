/*
 * Runs the memory-backed and the database-backed storage providers through the same jobs on one
 * shared source of four strings, and prints each result. Main prepares the SQLite database first,
 * then hands each provider to run. run stores the source, finds one string by context, text and
 * index, pages a search, reads the string back by key and updates it. The cache and authorization
 * classes are minimal host implementations that the providers take.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using EditAnyString.EFStorage.Domain;
using EditAnyString.EFStorage.Providers;
using EditAnyString.MemoryStorage.Providers;
using EditAnyString.Models;
using EditAnyString.Providers;

namespace EditAnyString.Example
{
    /// <summary>
    /// Hosts both providers the way a program would, and prints what each job gives.
    /// </summary>
    public static class Program
    {
        private class AllowEditing : IEASEditAuthorizationProvider
        {
            public bool CanEdit
            {
                get { return true; }
            }
        }

        /// <summary>
        /// Keeps each value until Remove or Clear, whatever duration is passed to Set.
        /// </summary>
        private class MemoryCache : IEASCacheProvider
        {
            private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

            public object Get(string key)
            {
                object value;
                return _values.TryGetValue(key, out value) ? value : null;
            }

            public void Set(string key, object value, int duration)
            {
                _values[key] = value;
            }

            public void Remove(string key)
            {
                _values.Remove(key);
            }

            public void Clear()
            {
                _values.Clear();
            }
        }

        private static EditableString create(string context, string value, int? index)
        {
            // Derives the key from the same context, text and index as the stored fields, so a
            // lookup by key and a lookup by context, text and index reach the same string.
            return new EditableString(EditableString.GetKey(context, value, index), context, index, value);
        }

        public static void Main()
        {
            // Registers the factory under its invariant name before any container touches the
            // database.
            DbProviderFactories.RegisterFactory("System.Data.SQLite.EF6", System.Data.SQLite.EF6.SQLiteProviderFactory.Instance);
            using (var container = new EFStorageContainer())
            {
                container.ExecuteStoreCommand(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "EFStorage.sql")));
            }

            var source = new EditableStringDictionary
            {
                { "HomePage", new List<EditableString> { create("HomePage", "Welcome", null), create("HomePage", "Read more", 0), create("HomePage", "Read more", 1) } },
                { "About", new List<EditableString> { create("About", "About us", null) } },
            };
            run(new MemoryStorageProvider(new AllowEditing()), source);
            // The memory provider's Update changes its own copy and not the source's strings, so
            // the database run also starts from "Read more".
            run(new EFStorageProvider(new MemoryCache()), source);
        }

        private static void run(IEASStorageProvider provider, EditableStringDictionary source)
        {
            Console.WriteLine("Name: " + provider.Name);
            Console.WriteLine("Stored: " + provider.StoreEASData(source));
            var found = provider.GetString("HomePage", "Read more", 1);
            Console.WriteLine("Found: " + found.Context + "/" + found.Index + " '" + found.Value + "'");
            int total;
            // Asks for page 0 with a size of 2; total still counts every match, so it can exceed
            // the number of printed lines.
            foreach (var s in provider.Search(null, "Home", null, 0, 2, out total))
            {
                Console.WriteLine("Search page: " + s.Key + " '" + s.Value + "'");
            }
            Console.WriteLine("Search total: " + total);
            Console.WriteLine("By key: '" + provider.GetByKey(found.Key).Value + "'");
            // Arguments are evaluated left to right, so Update runs before the second GetByKey and
            // the line shows the new text.
            Console.WriteLine("Updated: " + provider.Update(found.Key, "Read on") + ", now '" + provider.GetByKey(found.Key).Value + "'");
            Console.WriteLine();
        }
    }
}
