using System.Collections;

namespace VisualAnalog
{
    /// <summary>
    /// The external tools listed at the top of the Tools menu, in menu order.
    /// </summary>
    public class ExternalToolList : CollectionBase
    {
        public ExternalTool this[int index]
        {
            get
            {
                return (ExternalTool)List[index];
            }
        }

        public int Add(ExternalTool value)
        {
            return List.Add(value);
        }

        public void Remove(ExternalTool value)
        {
            List.Remove(value);
        }
    }
}
