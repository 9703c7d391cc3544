/*
 * Plain settable StepId, EqpId and LineId strings, with no checks or defaults.
 */
using Garretor.CIM.DFS.Ruler.Directory;

namespace Garretor.CIM.DFS.Customer;

public class LineOptions 
{
    public string StepId { get; set; }
    public string EqpId { get; set; }
    public string LineId { get; set; }
}
