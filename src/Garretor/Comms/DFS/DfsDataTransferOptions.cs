/*
 * Holds DFS settings in one object that serves as both the file persistence options and the FTP
 * transfer options, and adds step, equipment and line identifiers. In JSON the encoding is carried
 * by name: setting EncodingName resolves the Encoding object, and Encoding itself is not
 * serialized.
 */
using Garretor.CIM.DFS.DataTransfer;
using Garretor.CIM.DFS.DataTransfer.FtpConnector;
using Garretor.CIM.DFS.Ruler.File;
using Newtonsoft.Json;

using System.Text;

namespace Garretor.Comms.DFS
{
    public class DfsDataTransferOptions : IFilePersistOptions, IFtpDataTransferOptions
    {
        public string LocalStoreDirectory { get; set; }
        public int DeleteLocalFileTimerInterval { get; set; } = 24;

        public int LocalDurationDays { get; set; }

        [JsonIgnore]
        public Encoding Encoding { get; set; } = Encoding.UTF8;

        /// <summary>
        /// Defaults to the upper-cased UTF-8 header name, matching the default Encoding.
        /// </summary>
        private string _encodingName = Encoding.UTF8.HeaderName.ToUpper();
        public string EncodingName
        {
            get => _encodingName;
            // Any name that Encoding.GetEncoding rejects, null included, falls back to UTF-8 and
            // resets the name to "UTF-8". An accepted name is kept as given, so "utf-8" stays
            // lower case. Setting Encoding directly leaves this name unchanged.
            set
            {
                _encodingName = value;
                try
                {
                    Encoding = Encoding.GetEncoding(_encodingName);
                }
                catch
                {
                    _encodingName = Encoding.UTF8.HeaderName.ToUpper();
                    Encoding = Encoding.UTF8;
                }
            }
        }

        public FtpServerCollection ServerCollection { get; set; }

        public string StepId { get; set; }

        public string EqpId { get; set; }

        public string LineId { get; set; }
    }
}
