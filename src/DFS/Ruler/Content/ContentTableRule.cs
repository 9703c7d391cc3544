/*
 * Builds table-shaped content: one header record of field names and any number of data records,
 * each rendered as its own data line under the header. GetHeaderRow and NewDataRow return the
 * stored lists themselves, so callers fill them in place.
 */
using Newtonsoft.Json;
namespace Garretor.CIM.DFS.Ruler.Content;

public class ContentTableRule:ContentRuleBase,IContentRule
{
    protected ContentFormatOptions Options { get; }
    private readonly Record _header = new Record();
    private readonly List<Record> _datas = new List<Record>();
    
    public ContentTableRule(ContentFormatOptions options)
    {
        Options = options;
    }
    
    public Record GetHeaderRow()
    {
        return _header;
    }

    public Record NewDataRow()
    {
        var record = new Record();
        // The record is stored before it is returned, so values added to it later still reach
        // Build.
        _datas.Add(record);
        return record;
    }

    public override IContentExpression Build()
    {
        var headArea = new HeadArea(Options.HeadArea)
        {
            FormatMode = HeaderFormatMode
        };
        var dataAreas = new List<DataArea>();
        
        headArea.AddFieldNames(_header.ToArray());
        // Each record gets its own data area with the shared data options and case mode. With no
        // records, only the header line is produced.
        _datas.ForEach(data =>
        {
            var dataArea = new DataArea(Options.DataArea)
            {
                FormatMode = DataFormatMode
            };
            dataArea.AddFieldValues(data.ToArray());
            dataAreas.Add(dataArea);
        });
        return new ContentExpression(headArea, dataAreas.ToArray());
    }

    public class Record:List<string>
    {
        public Record()
        {
        }
    }
}
