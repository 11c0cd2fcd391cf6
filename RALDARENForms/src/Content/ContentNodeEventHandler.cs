/*
 * Handler signature for events that carry a ContentNodeEventArgs.
 */
namespace RALDAREN.Forms.Content
{
    public delegate void ContentNodeEventHandler(object sender, ContentNodeEventArgs e);
}
