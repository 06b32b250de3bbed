using EditAnyString.Models;
using Xunit;

namespace EditAnyString.Tests
{
    public class EditableStringTests
    {
        [Fact]
        public void GetKeyIsFixedAndKeepsItsValuesApart()
        {
            // A fixed value: a key stored in a database must come out the same in later runs.
            Assert.Equal(-1641784945, EditableString.GetKey("HomePage", "Welcome", null));
            Assert.NotEqual(EditableString.GetKey("ab", "c", null), EditableString.GetKey("a", "bc", null));
            Assert.NotEqual(EditableString.GetKey("a", "b", null), EditableString.GetKey("a", "b", 0));
        }
    }
}
