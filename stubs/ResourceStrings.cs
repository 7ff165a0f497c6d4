// Stand-in for the project's hidden string table, which is not in the source and stays hidden.
// Every id gives one token that names the id and nothing more: "[id]|*". Distinct ids give
// distinct tokens, since the settings value names and the window state markers are compared;
// it holds no backslash, since it becomes part of a registry key name; and its one '|' followed
// by a pattern that lists every file keeps the open dialog's filter valid, since Mono throws on
// a filter without '|'.
namespace BririLor
{
    public static class ResourceStrings
    {
        public static string ReadString(int id)
        {
            return "[" + id + "]|*";
        }
    }
}
