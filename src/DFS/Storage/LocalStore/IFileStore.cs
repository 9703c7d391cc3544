/*
 * Internal local-file contract: writes a list of lines with a chosen encoding, copies one path to
 * another, and deletes a path.
 */
using Garretor.CIM.DFS.Ruler.File;
using System.Collections.Generic;
using System.Text;

namespace Garretor.CIM.DFS.Storage.LocalStore;
/// <summary>
/// 文件存储
/// </summary>
internal interface IFileStore
{
    void Save(string localFilePath,List<string> lineWords,Encoding encoding);

    void Copy(string sourceFilePath, string destFilePath);

    void Delete(string localFilePath);
}
