using System.Xml;

namespace BaseBlockControls
{
    /// <summary>
    /// Counterpart of IConfigLoad; the implementer writes child elements under xmlElem, creating
    /// them with xmlConfig.
    /// </summary>
    public interface IConfigSave
    {
        // Summary:
        //     This is a interface definition to allow blocks to have uniform save capabilities
        //     with the addin.
        //
        // Parameters:
        //   xmlConfig:
        //     The xmlConfig parameter.
        //
        //   xmlElem:
        //     The xmlElem parameter.
        //
        // Returns:
        //     A boolean value representing whether the XmlElement was saved successfully.
        bool SaveConfig(System.Xml.XmlDocument xmlConfig, System.Xml.XmlElement xmlElem);
    }
}
