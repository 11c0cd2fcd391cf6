using System.Collections;
using System.Windows.Forms;

namespace VisualAnalog
{
    /// <summary>
    /// The open forms in the order they were added; an index matches the toolbar button of the form.
    /// A form is held once: adding a held form or removing one not held leaves the list as it is.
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
            int index = List.IndexOf(value);
            return index < 0 ? List.Add(value) : index;
        }

        public void Remove(Form value)
        {
            if (List.Contains(value))
            {
                List.Remove(value);
            }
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
