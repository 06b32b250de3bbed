using System.Collections.Generic;
using EditAnyString.Models;

namespace EditAnyString.Providers
{
    /// <summary>
    /// Stores editable strings and finds, searches and edits them.
    /// </summary>
    public interface IEASStorageProvider
    {
        /// <summary>
        /// Name of this provider, used for describing the provider in admin view.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Stores the strings of source and returns how many were stored.
        /// </summary>
        int StoreEASData(EditableStringDictionary source);

        /// <summary>
        /// Gets a single string by its context, value and index, or null.
        /// </summary>
        EditableString GetString(string context, string text, int? idx);

        /// <summary>
        /// Searches strings by key, context and value; total counts every match before paging,
        /// and pageIndex is zero-based.
        /// </summary>
        IList<EditableString> Search(int? searchKey, string searchContext, string searchValue, int pageIndex, int pageSize, out int total);

        /// <summary>
        /// Gets a string by its key, or null.
        /// </summary>
        EditableString GetByKey(int key);

        /// <summary>
        /// Changes the text of the string with the key; false when it was not changed.
        /// </summary>
        bool Update(int key, string value);
    }
}
