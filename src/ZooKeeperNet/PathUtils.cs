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
            throw new ArgumentException("Path cannot be null");
        }
        string checkedPath = isSequential ? path + "1" : path;
        if (!checkedPath.StartsWith('/'))
        {
            throw new ArgumentException($"Path must start with / character: \"{path}\"");
        }
        if (checkedPath.Length == 1)
        {
            return;
        }
        foreach (string segment in checkedPath.Substring(1).Split('/'))
        {
            string reason = segment.Length == 0 ? "empty node name specified"
                : segment == "." || segment == ".." ? "relative paths not allowed"
                : segment.Any(IsInvalid) ? "invalid character"
                : null;
            if (reason != null)
            {
                throw new ArgumentException($"Invalid path string \"{path}\" caused by {reason}");
            }
        }
    }

    private static bool IsInvalid(char c) =>
        c < '\u0020' || (c >= '\u007f' && c <= '\u009f') || (c >= '\ud800' && c <= '\uf8ff') || c >= '\ufff0';
}
