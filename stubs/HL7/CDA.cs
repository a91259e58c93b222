// Stand-in for the HL7 CDA/ITS library: the CDA classes from the document down to its
// observations, with their XML names.
using System.Collections.Generic;
using System.Xml.Serialization;
using MinoTia.HL7.ITS;

namespace MinoTia.HL7.CDA
{
    /// <summary>
    /// The CDA schema's ClinicalDocument also has id, effectiveTime, recordTarget, author,
    /// custodian and more; this stub maps only code and component.
    /// </summary>
    public class ClinicalDocument
    {
        [XmlElement("code")]
        public CE Code { get; set; }

        [XmlElement("component")]
        public Component2 Component { get; set; }
    }

    public class Component2
    {
        [XmlElement("structuredBody")]
        public StructuredBody StructuredBody { get; set; }
    }

    public class StructuredBody
    {
        [XmlElement("component")]
        public List<Component3> Component { get; set; }
    }

    public class Component3
    {
        [XmlElement("section")]
        public Section Section { get; set; }
    }

    public class Section
    {
        [XmlElement("code")]
        public CE Code { get; set; }

        [XmlElement("title")]
        public string Title { get; set; }

        [XmlElement("component")]
        public List<Component5> Component { get; set; }

        [XmlElement("entry")]
        public List<Entry> Entry { get; set; }
    }

    public class Component5
    {
        [XmlElement("section")]
        public Section Section { get; set; }
    }

    public class Entry
    {
        [XmlElement("observation")]
        public Observation Observation { get; set; }
    }

    public class Observation
    {
        [XmlElement("code")]
        public CE Code { get; set; }

        [XmlElement("value")]
        public object Value { get; set; }

        [XmlElement("effectiveTime")]
        public object EffectiveTime { get; set; }

        [XmlAttribute("moodCode")]
        public x_ActMoodDocumentObservation MoodCode { get; set; }
    }

    public enum x_ActMoodDocumentObservation
    {
        INT,
        DEF,
        EVN,
        GOL,
        PRMS,
        PRP,
        RQO
    }
}
