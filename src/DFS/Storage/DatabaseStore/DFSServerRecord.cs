/*
 * Records whether work for one panel against a server IP succeeded, with a message, both as a
 * plain record and as an entity mapped to table DFSServerRecords.
 */
using FreeSql.DataAnnotations;

using Garretor.Entities;

namespace Garretor.CIM.DFS.Storage.DatabaseStore
{
    public class DFSServerRecord
    {
        public string PanelId { get; set; }

        public bool IsSuccess { get; set; }

        public string Message { get; set; }

        public string ServerIp { get; set; }
    }


    [Table(Name = "DFSServerRecords")]
    public class DFSServerRecordEntity : Entity
    {
        public string PanelId { get; set; }

        public bool IsSuccess { get; set; }

        public string Message { get; set; }

        public string ServerIp { get; set; }
    }
}
