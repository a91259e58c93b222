// Stand-in for the HL7 CDA/ITS library: the ITS data type that the library builds coded values in.
using System.Xml.Serialization;

namespace MinoTia.HL7.ITS
{
    /// <summary>
    /// Coded with equivalents.
    /// </summary>
    public class CE
    {
        [XmlAttribute("code")]
        public string Code { get; set; }

        [XmlAttribute("codeSystem")]
        public string CodeSystem { get; set; }

        [XmlAttribute("codeSystemName")]
        public string CodeSystemName { get; set; }
    }
}
