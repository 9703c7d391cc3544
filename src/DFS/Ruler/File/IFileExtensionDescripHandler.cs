/*
 * Finds the description for one file-extension enum value; the result may be null.
 */
using System;

namespace Garretor.CIM.DFS.Ruler.File;

public interface IFileExtensionDescripHandler<TFileExtension> where TFileExtension : Enum
{
    IFileExtensionDescrip<TFileExtension>? Find(TFileExtension fileExtension);
}
