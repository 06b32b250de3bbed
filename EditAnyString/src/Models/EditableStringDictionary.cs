using System.Collections.Generic;

namespace EditAnyString.Models
{
    /// <summary>
    /// Editable strings by the name of their context.
    /// </summary>
    public class EditableStringDictionary : Dictionary<string, IList<EditableString>>
    {
    }
}
