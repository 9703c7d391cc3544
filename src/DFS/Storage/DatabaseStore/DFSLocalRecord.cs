/*
 * Describes one locally stored file, both as a plain record and as an entity mapped to table
 * DFSLocalRecords, which builds local and server paths from its parts.
 */
using FreeSql.DataAnnotations;

using Garretor.Entities;

namespace Garretor.CIM.DFS.Storage.DatabaseStore
{
    public class DFSLocalRecord
    {
        public string LocalDirectory { get; set; }

        public string ServerDirectory { get; set; }

        public string LocalPath { get; set; }

        public string LocalFileName { get; set; }

        public string PanelId { get; set; }
    }

    [Table(Name = "DFSLocalRecords")]

    public class DFSLocalRecordEntity : Entity
    {
        public string LocalDirectory { get; set; }

        public string ServerDirectory { get; set; }

        public string LocalPath { get; set; }

        public string LocalFileName { get; set; }

        public string PanelId { get; set; }


        /// <summary>
        /// Parts are joined without adding separators, so each part must carry its own; only the
        /// file name's slashes become backslashes, e.g. "D:\S\" + "A\" + "x/y.txt" gives
        /// "D:\S\A\x\y.txt".
        /// </summary>
        public string LocalFilePath => LocalDirectory + LocalPath + LocalFileName.Replace('/', '\\');

        /// <summary>
        /// Backslashes become forward slashes across the whole joined string, e.g. "/srv/" + "A\" +
        /// "y.txt" gives "/srv/A/y.txt".
        /// </summary>
        public string ServerFilePath => (ServerDirectory + LocalPath + LocalFileName).Replace('\\', '/');
    }
}
