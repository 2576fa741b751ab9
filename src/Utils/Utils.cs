#region

using GongSolutions.Wpf.DragDrop;
using Portals.Static;
using System.IO;
using System.Windows;

#endregion

namespace Portals.Utils;

/// <summary>
///     Stores miscellaneous utility methods.
/// </summary>
public static class Utils
{
    #region	.NET APIS

    /// <summary>
    ///     Generates a new unique folder name from an original name, creates that folder in the parent folder and
    ///     returns its path.
    /// </summary>
    /// <param name="originalName">
    ///     The original name of the folder.
    /// </param>
    /// <param name="parentFolder">
    ///     The path of the parent folder where it is to be placed.
    /// </param>
    public static string GenerateFolderName(string originalName, string parentFolder)
    {
        // Suffixes start at 1, so "Docs" becomes "Docs (1)" even when plain "Docs" is free.
        int suffix = 0;
        string folderName;
        do
        {
            suffix++;
            folderName = $"{originalName} ({suffix})";
        } while (Directory.Exists($"{parentFolder}\\{folderName}"));

        // The check and the create are separate steps; a folder created in between is not
        // detected, and CreateDirectory returns without error if the folder exists.
        Directory.CreateDirectory($"{parentFolder}\\{folderName}");
        return $"{parentFolder}\\{folderName}";
    }

    public static bool IsDirectoryPathValidAndExists(string path)
    {
        // A relative path fails before the character check, so the order of messages in the log
        // reflects these rules.
        if (!Path.IsPathRooted(path))
        {
            Log.Info("An absolute path must be given for the folder.");
            return false;
        }

        if (path.IndexOfAny(Path.GetInvalidPathChars()) != -1)
        {
            Log.Info("Folder path contains invalid chars.");
            return false;
        }

        if (!Directory.Exists(path))
        {
            Log.Info("The folder provided must already exist.");
            return false;
        }

        return true;
    }

    #endregion
}
