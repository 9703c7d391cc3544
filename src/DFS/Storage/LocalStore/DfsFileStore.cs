/*
 * Writes, copies and deletes files on the local disk. Save and Copy first create the target's
 * parent directory, so callers can write into folders that do not exist yet. Delete ignores files
 * that are already gone.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Garretor.CIM.DFS.Storage.LocalStore;

internal class DfsFileStore : IFileStore
{
    public DfsFileStore()
    {

    }

    private void CreateDirectory(string fullPath)
    {
        // Null or empty paths are skipped here.
        if (string.IsNullOrEmpty(fullPath))
            return;
        // For "D:\a\b\c.txt" this yields "D:\a\b", which is then created along with any missing
        // parents.
        var directory = Path.GetDirectoryName(fullPath);
        if (!Directory.Exists(directory))
        {
            Directory.CreateDirectory(directory);
        }
    }

    /// <summary>
    /// 保存文件
    /// </summary>
    public virtual void Save(string localFilePath, List<string> lineWords, Encoding encoding)
    {
        Check.NotNull(localFilePath, nameof(localFilePath));

        CreateDirectory(localFilePath);

        // File.Create replaces any existing file, so each save writes the full content from
        // scratch.
        using (var fs = File.Create(localFilePath))
        {
            using (var sw = new StreamWriter(fs, encoding))
            {
                // A null list produces an empty file and null entries are skipped; each remaining
                // string is written as one line.
                lineWords?.ForEach(content =>
                {
                    if (content != null)
                    {
                        sw.WriteLine(content);
                    }
                });
            }
        }
    }

    public virtual void Copy(string sourceFilePath, string destFilePath)
    {
        Check.NotNull(destFilePath, nameof(destFilePath));

        CreateDirectory(destFilePath);

        // An existing destination file is overwritten.
        File.Copy(sourceFilePath, destFilePath, overwrite: true);
    }

    public virtual void Delete(string localFilePath)
    {
        Check.NotNull(localFilePath, nameof(localFilePath));

        // A missing file is not an error.
        if (File.Exists(localFilePath))
        {
            File.Delete(localFilePath);
        }
    }
}
