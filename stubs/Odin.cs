// Stand-in for Sirenix.OdinInspector: an inspector attribute with no effect.
namespace Sirenix.OdinInspector
{
    public class TableColumnWidth : System.Attribute
    {
        public TableColumnWidth(int width) { }
    }
}
