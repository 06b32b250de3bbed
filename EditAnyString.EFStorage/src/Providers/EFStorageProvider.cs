/*
 * Stores editable strings through the Entity Framework container and converts database entities
 * into EditableString models. Each public method opens its own short-lived container and
 * materializes its results before that container is disposed. GetString reads through the injected
 * cache, which holds one dictionary per lowercased context, keyed by the same GetKey hash that
 * StoreEASData uses when it inserts rows. Writes keep the cache in step: StoreEASData clears all
 * of it after adding rows, and Update removes only the edited string's context entry.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity.Core.Objects;
using System.Linq;
using EditAnyString.EFStorage.Domain;
using EditAnyString.Extensions;
using EditAnyString.Models;
using EditAnyString.Providers;

namespace EditAnyString.EFStorage.Providers
{
    public class EFStorageProvider : IEASStorageProvider
    {
        /// <summary>
        /// GetString and Update both append the context to this prefix and lowercase the result, so
        /// they must build the key the same way for Update's removal to hit the cached entry.
        /// </summary>
        private const string CACHE_PER_CONTEXT_KEY = "EAS.EF.Context-";
        private readonly IEASCacheProvider _cacheProvider;

        public EFStorageProvider(IEASCacheProvider cacheProvider)
        {
            _cacheProvider = cacheProvider;
        }

        private EditableString toEditableString(EAS_EditableString src)
        {
            if (src == null)
            {
                return null;
            }
            return new EditableString(src.Key, src.Context, src.Index, src.Value);
        }

        private IList<EditableString> toEditableStringList(IEnumerable<EAS_EditableString> src)
        {
            if (src == null)
            {
                return null;
            }
            // ToList enumerates a query source immediately, while its container is still open.
            return src.Select(x => toEditableString(x)).ToList();
        }

        public EditableString GetByKey(int key)
        {
            using (EFStorageContainer container = new EFStorageContainer())
            {
                var entity = container.EAS_EditableStringSet.FirstOrDefault(x => x.Key == key);
                return toEditableString(entity);
            }
        }

        public EditableString GetString(string context, string text, int? idx)
        {
            string key = (CACHE_PER_CONTEXT_KEY + context).ToLowerInvariant();
            // On a cache miss the loader fetches every row of the context at once and indexes the
            // rows by Key. Later calls for any string of that context are then answered from
            // memory.
            var entries = _cacheProvider.Get(key, -1, () =>
            {
                    using (EFStorageContainer container = new EFStorageContainer())
                    {
                        var q = container.EAS_EditableStringSet.Where(x => x.Context == context);
                        return toEditableStringList(q).ToDictionary(x => x.Key);
                        
                    }
            });
            // Lookup uses the same key derivation as StoreEASData, so a string stored from
            // (context, text, idx) is found here by those same values.
            int hash = EditableString.GetKey(context, text, idx);
            EditableString value = null;
            // Update changes Value but never Key, so the original text still hashes to this entry
            // and the edited value is returned.
            if (entries.TryGetValue(hash, out value))
            {
                return value;
            }
            return null;
        }

        public string Name
        {
            get { return "EAS EPL nHibernate provider"; }
        }

        private IEnumerable<EAS_EditableString> getByCriteria(IQueryable<EAS_EditableString> q, 
            int? searchKey, string searchContext, string searchValue, int pageIndex, int pageSize, out int total)
        {
            // The filters combine with AND. A null key, or a blank context or value text, leaves
            // that filter out, and Contains matches substrings.
            if (searchKey.HasValue)
            {
                q = q.Where(x => x.Key == searchKey.Value);
            }
            if (!string.IsNullOrWhiteSpace(searchContext))
            {
                q = q.Where(x => x.Context.Contains(searchContext));
            }
            if (!string.IsNullOrWhiteSpace(searchValue))
            {
                q = q.Where(x => x.Value.Contains(searchValue));
            }
            // Total counts every match, not just the page returned.
            total = q.Count();
            // LINQ to Entities needs an OrderBy before Skip. pageIndex is zero-based, so pageIndex
            // 2 with pageSize 10 skips 20 rows and returns rows 21 to 30.
            return q.OrderBy(x => x.Key).Skip(pageIndex * pageSize).Take(pageSize).ToList();
        }
        
        public IList<EditableString> Search(int? searchKey, string searchContext, string searchValue, int pageIndex, int pageSize, out int total)
        {
            using (EFStorageContainer container = new EFStorageContainer())
            {
                var res = getByCriteria(container.EAS_EditableStringSet, searchKey, searchContext, searchValue, pageIndex, pageSize, out total);
                return toEditableStringList(res);
            }
        }

        public int StoreEASData(EditableStringDictionary source)
        {
            int res = 0;
            var added = new HashSet<int>();
            // All new rows go through one container and are written together by the single
            // SaveChanges below.
            using (EFStorageContainer container = new EFStorageContainer())
            {
                var set = container.EAS_EditableStringSet;
                foreach (EditableString s in source.SelectMany(x => x.Value))
                {
                    var key = EditableString.GetKey(s.Context, s.Value, s.Index);
                    // Skips keys already in the database or added earlier in this loop, so two
                    // identical source strings are added once.
                    var existing = set.FirstOrDefault(x => x.Key == key);
                    if (existing != null || !added.Add(key))
                    {
                        continue;
                    }
                    var entity = new EAS_EditableString() {Key = key, Context = s.Context, Value = s.Value, Index = s.Index};
                    set.AddObject(entity);
                    res++;
                }
                container.SaveChanges();
            }
            // The added strings can belong to several contexts, so the whole cache is cleared.
            // Nothing is cleared when every string was already present.
            if (res > 0)
            {
                _cacheProvider.Clear();
            }
            return res;
        }

        public bool Update(int key, string value)
        {
        	using (EFStorageContainer container = new EFStorageContainer())
            {
                var set = container.EAS_EditableStringSet;
                var entity = set.FirstOrDefault(x => x.Key == key);
                if (entity == null)
                {
                    return false;
                }
                entity.Value = value;
                container.SaveChanges();
                // Only this string's context is removed from the cache, so the next GetString for
                // that context reloads it with the new value.
                string cacheKey = (CACHE_PER_CONTEXT_KEY + entity.Context).ToLowerInvariant();
                _cacheProvider.Remove(cacheKey);
            }
            return true;
        }
    }
}
