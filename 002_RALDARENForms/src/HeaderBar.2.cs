using System.Windows.Forms;

namespace RALDAREN.Forms
{
    /// <summary>
    /// Signature for handling a click on a header button.
    /// </summary>
    public delegate void HeaderButtonClickEventHandler(object sender, HeaderButtonClickEventArgs e);
}
