namespace EditAnyString.Models
{
    /// <summary>
    /// A string that can be edited, identified by a key derived from its context, text and index.
    /// </summary>
    public class EditableString
    {
        #region Constructor

        public EditableString(int key, string context, int? index, string value)
        {
            Key = key;
            Context = context;
            Index = index;
            Value = value;
        }

        #endregion

        #region Properties

        public int Key { get; private set; }

        public string Context { get; private set; }

        public int? Index { get; private set; }

        public string Value { get; set; }

        #endregion

        #region Key

        /// <summary>
        /// Derives a string's key with FNV-1a over context, text and index, so that it comes out
        /// the same in every process. A separator keeps ("ab", "c") apart from ("a", "bc"), and a
        /// null index hashes as empty text, apart from 0.
        /// </summary>
        public static int GetKey(string context, string value, int? index)
        {
            unchecked
            {
                int hash = (int)2166136261;
                foreach (char c in context + "\0" + value + "\0" + index)
                {
                    hash = (hash ^ c) * 16777619;
                }
                return hash;
            }
        }

        #endregion
    }
}
