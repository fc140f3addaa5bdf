using System;
using System.Linq;

namespace ZooKeeperNet;

/// <summary>
/// Checks node paths before they are sent.
/// </summary>
public static class PathUtils
{
    /// <summary>
    /// Throws ArgumentException unless the path is absolute, has no trailing '/', no empty, "." or
    /// ".." segment and no character the server refuses. A sequential path is checked with its
    /// counter in place, so it may end in '/'.
    /// </summary>
    public static void ValidatePath(string path, bool isSequential = false)
    {
        if (path == null)
        {
            throw new ArgumentException("No path given");
        }
        string checkedPath = isSequential ? path + "1" : path;
        if (!checkedPath.StartsWith('/'))
        {
            throw new ArgumentException($"Path \"{path}\" is not absolute");
        }
        if (checkedPath.Length == 1)
        {
            return;
        }
        foreach (string segment in checkedPath.Substring(1).Split('/'))
        {
            string reason = segment.Length == 0 ? "an empty node name"
                : segment == "." || segment == ".." ? "a \".\" or \"..\" node name"
                : segment.Any(IsInvalid) ? "a character the server refuses"
                : null;
            if (reason != null)
            {
                throw new ArgumentException($"Path \"{path}\" has {reason}");
            }
        }
    }

    private static bool IsInvalid(char c) =>
        c < '\u0020' || (c >= '\u007f' && c <= '\u009f') || (c >= '\ud800' && c <= '\uf8ff') || c >= '\ufff0';
}
