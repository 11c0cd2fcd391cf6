using System.Xml;

namespace BaseBlockControls
{
    /// <summary>
    /// Interface for loading Block Properties
    /// </summary>
    /// <CreatedDate>11/9/2007</CreatedDate>
    public interface IConfigLoad
    {

        /// <summary>
        /// This is a interface definition to allow blocks to have uniform load capability
        /// with the addin.
        /// </summary>
        bool LoadConfig(System.Xml.XmlDocument xmlConfig, System.Xml.XmlElement xmlElem);
    }
}
