/*
 * Tests the in-memory provider on four strings in two contexts, where HomePage has one string with
 * no index and two that differ only by index. Each test builds its own provider. A null
 * authorization is enough for storing and reading, while Update depends on the authorization.
 */
using System.Collections.Generic;
using System.Linq;
using EditAnyString.MemoryStorage.Providers;
using EditAnyString.Models;
using EditAnyString.Providers;
using Xunit;

namespace EditAnyString.Tests
{
    public class MemoryStorageProviderTests
    {
        private class EditAuthorization : IEASEditAuthorizationProvider
        {
            public bool CanEdit { get; set; }
        }

        /// <summary>
        /// Builds the key from the same context, text and index as the fields, as a host would.
        /// </summary>
        private static EditableString str(string context, string value, int? index = null)
        {
            return new EditableString(EditableString.GetKey(context, value, index), context, index, value);
        }

        private static EditableStringDictionary source()
        {
            return new EditableStringDictionary
            {
                { "HomePage", new List<EditableString> { str("HomePage", "Hello"), str("HomePage", "Item", 0), str("HomePage", "Item", 1) } },
                { "About", new List<EditableString> { str("About", "Hello again") } },
            };
        }

        [Fact]
        public void StoreEASDataReplacesTheStoreAndCountsEveryString()
        {
            // Storing returns the count of every string, 4 here. A second store replaces
            // everything, so HomePage's strings are gone afterwards.
            var provider = new MemoryStorageProvider(null);
            Assert.Equal(4, provider.StoreEASData(source()));
            var other = new EditableStringDictionary { { "Other", new List<EditableString> { str("Other", "x") } } };

            Assert.Equal(1, provider.StoreEASData(other));

            Assert.Null(provider.GetString("HomePage", "Hello", null));
            Assert.NotNull(provider.GetString("Other", "x", null));
        }

        [Fact]
        public void GetStringMatchesContextTextAndIndex()
        {
            var provider = new MemoryStorageProvider(null);
            provider.StoreEASData(source());

            // The index must match as well as the context and text: index 2 has no string, and
            // About has no Item.
            Assert.Equal(1, provider.GetString("HomePage", "Item", 1).Index);
            Assert.Null(provider.GetString("HomePage", "Item", 2));
            Assert.Null(provider.GetString("About", "Item", 1));
        }

        [Fact]
        public void SearchFiltersCountsAndPages()
        {
            var provider = new MemoryStorageProvider(null);
            provider.StoreEASData(source());
            int total;

            // Context "home" matches HomePage regardless of case, so total is 3. Page 1 of size 2
            // holds only the third string, the one with index 1.
            var page = provider.Search(null, "home", null, 1, 2, out total);
            Assert.Equal(3, total);
            Assert.Equal(new int?[] { 1 }, page.Select(x => x.Index));

            Assert.Empty(provider.Search(null, "missing", null, 0, 10, out total));
            Assert.Equal(0, total);

            // A key filter alone selects exactly one string.
            page = provider.Search(EditableString.GetKey("HomePage", "Item", 0), null, null, 0, 10, out total);
            Assert.Equal(0, Assert.Single(page).Index);

            // Value filtering ignores case too: "AGAIN" finds "Hello again".
            page = provider.Search(null, null, "AGAIN", 0, 10, out total);
            Assert.Equal("About", Assert.Single(page).Context);
        }

        [Fact]
        public void GetByKeyFindsAString()
        {
            var provider = new MemoryStorageProvider(null);
            provider.StoreEASData(source());

            Assert.Equal("Hello again", provider.GetByKey(EditableString.GetKey("About", "Hello again", null)).Value);
        }

        [Fact]
        public void UpdateNeedsAnAuthorizationThatAllowsEditing()
        {
            var data = source();
            var key = EditableString.GetKey("About", "Hello again", null);
            var authorization = new EditAuthorization();
            var provider = new MemoryStorageProvider(authorization);
            provider.StoreEASData(data);
            var unauthorized = new MemoryStorageProvider(null);
            unauthorized.StoreEASData(data);

            // A null authorization and one with CanEdit false both refuse the update. Once editing
            // is allowed, an unknown key still gives false.
            Assert.False(unauthorized.Update(key, "Changed"));
            Assert.False(provider.Update(key, "Changed"));
            authorization.CanEdit = true;
            Assert.False(provider.Update(12345, "Changed"));
            Assert.True(provider.Update(key, "Changed"));

            Assert.Equal("Changed", provider.GetByKey(key).Value);
            // The provider changed its own copy, so the string in the source dictionary keeps its
            // old text.
            Assert.Equal("Hello again", data["About"][0].Value);
        }
    }
}
