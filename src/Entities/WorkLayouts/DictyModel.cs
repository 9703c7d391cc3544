/*
 * Holds an integer value together with the text displayed for it.
 */
namespace Garretor.CIM.Entities.WorkLayouts
{
    public class DictyModel
    {
        public int ItemValue { get; set; }
        public string ItemDisplay { get; set; }
    }
}
