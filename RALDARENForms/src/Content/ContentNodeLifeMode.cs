/*
 * Two life modes for nodes; ContentPage always uses Dynamic.
 */
namespace RALDAREN.Forms.Content
{
    public enum ContentNodeLifeMode
    {
        Dynamic = 0,
        Static = 1
    };
}
