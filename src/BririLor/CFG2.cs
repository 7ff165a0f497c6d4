namespace BririLor
{
    /// <summary>
    /// Data store messages and the prefixes that WriteColor puts before a colour.
    /// </summary>
    public static class CFG2
    {
        public const string MSG_FILE_ALREADY_OPEN = "the data store is already open";
        public const string MSG_FILE_NOT_OPENED = "the data store is not opened";
        public const string MSG_FILE_OPEN_RO = "the data store is opened read only";
        public const string CP_KNOWN_C = "It>";         // 3 chars, then the known colour name
        public const string CP_DEFINED_C = "Ic>:";      // 4 chars, then "r,g,b"
    }
}
