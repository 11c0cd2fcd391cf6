using System.Collections;
using System.Windows.Forms;

namespace VisualAnalog
{
    /// <summary>
    /// The open forms in the order they were added; an index matches the toolbar button of the form.
    /// </summary>
    public class FormList : CollectionBase
    {
        public Form this[int index]
        {
            get
            {
                return (Form)List[index];
            }
        }

        public int Add(Form value)
        {
            return List.Add(value);
        }

        public void Remove(Form value)
        {
            List.Remove(value);
        }

        public bool Contains(Form value)
        {
            return List.Contains(value);
        }

        public int IndexOf(Form value)
        {
            return List.IndexOf(value);
        }
    }
}
