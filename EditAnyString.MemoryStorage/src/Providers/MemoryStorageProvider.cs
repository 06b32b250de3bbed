using System;
using System.Collections.Generic;
using System.Linq;
using EditAnyString.Providers;
using EditAnyString.Models;

namespace EditAnyString.MemoryStorage.Providers
{
    /// <summary>
    /// This provider stores editable strings in memory.
    /// </summary>
    public class MemoryStorageProvider : IEASStorageProvider
    {
        #region Private properties

        private EditableStringDictionary _data;

        private readonly IEASEditAuthorizationProvider _authProvider;

        #endregion

        #region Constructor

        public MemoryStorageProvider(IEASEditAuthorizationProvider authProvider)
        {
            _data = new EditableStringDictionary();
            _authProvider = authProvider;
        }

        #endregion

        #region Utility methods

        private bool canEdit
        {
            // Editing is denied when no authorization provider was given.
            get { return _authProvider != null && _authProvider.CanEdit; }
        }

        #endregion

        #region IEASSearchProvider

        /// <summary>
        /// Name of this provider, used for describing the provider in admin view.
        /// </summary>
        public string Name
        {
            get { return "Memory storage provider"; }
        }

        #endregion

        #region IEASStorageProvider

        /// <summary>
        /// Initialize this provider with a EditableStringDictionary
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public int StoreEASData(EditableStringDictionary source)
        {
            // Replaces the whole store rather than merging, so strings missing from source
            // disappear. Each string is copied into a new EditableString, so later edits made
            // through Update do not change the caller's source objects.
            _data.Clear();
            int totalCount = 0;
            foreach (var contextData in source)
            {
                var newValues = new List<EditableString>(contextData.Value.Count);
                foreach (var value in contextData.Value)
                {
                    // Counts every string across all contexts. For example, two contexts holding 3
                    // and 4 strings return 7.
                    totalCount++;
                    newValues.Add(new EditableString(value.Key, value.Context, value.Index, value.Value));
                }
                _data.Add(contextData.Key, newValues);
            }
            return totalCount;
        }

        /// <summary>
        /// Gets a single string by its context, value and index.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="text"></param>
        /// <returns></returns>
        public EditableString GetString(string context, string text, int? idx)
        {
            IList<EditableString> values;
            if (_data.TryGetValue(context, out values))
            {
                // Lookup compares the key computed from context, text and index, so a string
                // stored under a different context or index is not found even if its text matches.
                var keyToFind = EditableString.GetKey(context, text, idx);
                var found = values.FirstOrDefault(x => x.Key == keyToFind);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
        
        /// <summary>
        /// Searches strings using context, value, key and pagination
        /// </summary>
        /// <param name="searchKey"></param>
        /// <param name="searchContext"></param>
        /// <param name="searchValue"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="total"></param>
        /// <returns></returns>
        public IList<EditableString> Search(int? searchKey, string searchContext, string searchValue, int pageIndex, int pageSize, out int total)
        {
            IEnumerable<EditableString> query = null;
            total = 0;

            if (!String.IsNullOrWhiteSpace(searchContext))
            {
                // Context filtering is a case-insensitive substring match on the context name, so
                // "home" also matches "HomePage". With no matching context the search returns an
                // empty page and total stays 0.
                var filtered = _data.Where(x => x.Key.IndexOf(searchContext, StringComparison.OrdinalIgnoreCase) > -1);
                if (!filtered.Any())
                {
                    return new List<EditableString>();
                }

                query = filtered.SelectMany(x => x.Value);
            }

            if (query == null)
            {
                query = _data.SelectMany(x => x.Value);
            }


            if (searchKey.HasValue)
            {
                // The key filter is an exact match, unlike the context and text filters.
                query = query.Where(x => x.Key == searchKey.Value);
            }

            if (!String.IsNullOrWhiteSpace(searchValue))
            {
                query = query.Where(x => x.Value.IndexOf(searchValue, StringComparison.OrdinalIgnoreCase) > -1);
            }

            // Total counts every match before paging, so callers can compute the page count.
            total = query.Count();

            // pageIndex is zero-based: with pageSize 20, page 2 skips 40 and returns matches 41 to
            // 60.
            return query.Skip(pageIndex * pageSize)
                        .Take(pageSize)
                        .ToList();
        }

        /// <summary>
        /// Gets a EditableString by it's key
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public EditableString GetByKey(int key)
        {
            return _data.SelectMany(x => x.Value).FirstOrDefault(x => x.Key == key);
        }

        /// <summary>
        /// Updates a EditableString in memory
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool Update(int key, string value)
        {
            if (!canEdit)
            {
                return false;
            }

            var found = GetByKey(key);
            if (found == null)
            {
                return false;
            }

            // Changes the stored object in place, so anyone already holding this EditableString
            // sees the new text.
            found.Value = value;
            return true;
        }

        #endregion
    }
}
