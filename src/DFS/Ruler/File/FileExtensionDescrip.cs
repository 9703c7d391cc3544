/*
 * Pairs an enum extension value with the suffix text used for it; both are set in the constructor
 * and stay writable.
 */
using System;

namespace Garretor.CIM.DFS.Ruler.File;

public class FileExtensionDescrip<TFileExtension> : IFileExtensionDescrip<TFileExtension> where TFileExtension : Enum
{
    public TFileExtension FileExtension { get; set; }

    public string Suffix { get; set; }

    public FileExtensionDescrip(TFileExtension fileExtension, string suffix)
    {
        FileExtension = fileExtension;
        Suffix = suffix;
    }
}
