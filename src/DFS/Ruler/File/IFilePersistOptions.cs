/*
 * Settings for keeping files locally: where they are stored, how long they are kept, and their
 * text encoding.
 */
using System.Text;

namespace Garretor.CIM.DFS.Ruler.File
{
    public interface IFilePersistOptions
    {
        string LocalStoreDirectory { get; }

        int LocalDurationDays { get; }

        int DeleteLocalFileTimerInterval { get; }

        Encoding Encoding { get; }
    }
}
