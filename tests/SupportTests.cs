/*
 * Unit tests for four support components: a parser that sorts prefixed lines into errors,
 * warnings, infos and plain messages; a status record that counts these across a first and second
 * stage; reflection-based lookup of XML members by serialized name; and occurrence-bound and
 * terminology lookups. The nested classes give the XML lookup a type to reflect over, with members
 * named in different ways. The lookup keeps a shared cache, so one test clears it between rounds.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;
using MinoTia.Archetypes.Definitions;
using MinoTia.Archetypes.Model;
using MinoTia.ClinicalNotes.Utilities;
using MinoTia.HL7.CDA;
using Xunit;

namespace MinoTia.Archetypes.Tests
{
    public class SupportTests
    {
        /// <summary>
        /// Each member is named in its own way: an element name, an attribute name, XmlText, a
        /// DataMember name over an element name, and a plain field of an enum type.
        /// </summary>
        public class Named
        {
            [XmlElement("element")]
            public string A { get; set; }

            [XmlAttribute("attribute")]
            public string B { get; set; }

            [XmlText]
            public string C { get; set; }

            [XmlElement("ignored")]
            [DataMember(Name = "contract")]
            public string D { get; set; }

            public x_ActMoodDocumentObservation Mood;
        }

        public class Unnamed
        {
            [XmlElement]
            public string First { get; set; }

            [XmlAttribute]
            public string Second { get; set; }
        }

        [Fact]
        public void Status_SortsParserLinesAndSumsBothStages()
        {
            ParserStatus parser = new ParserStatus("ERROR: bad\nWARNING: odd\n\nINFO: done\nplain text\n");
            // The text after the colon keeps its leading space, and the blank line yields no
            // entry, as Single on Messages shows.
            Assert.Equal(" bad", Assert.Single(parser.Errors).Text);
            Assert.Equal(" odd", Assert.Single(parser.Warnings).Text);
            Assert.Equal(" done", Assert.Single(parser.Infos).Text);
            Assert.Equal("plain text", Assert.Single(parser.Messages).Text);

            // Lines passed to the constructor count as the first stage, while the Add calls record
            // the second stage.
            Status status = new Status("ERROR: first\nWARNING: w");
            status.AddError("second");
            status.AddWarning("w2");
            status.AddInfo("i");
            Assert.Equal(2, status.ErrorCount);
            Assert.Equal(2, status.WarningCount);
            Assert.Equal(1, status.InfoCount);
            Assert.StartsWith("Errors : 2\n Warnings : 2\n Info : 1\n Messages : 0", status.ToString());
            string state = status.GetState();
            // The two spaces come from the label "Error : " followed by the stored text " first".
            Assert.Contains("\t[First Stage Error]\tError :  first", state);
            Assert.Contains("\t[Second Stage Error]\tError : second", state);
            Assert.Contains("\t[Second Stage Info]\tInfo : i", state);
        }

        [Fact]
        public void XmlMembers_AreNamedByAttributesElseByReflection()
        {
            Assert.Equal("A", XmlMemberManager.GetXmlMemberInfo(typeof(Named), "element").MemberInfo.Name);
            Assert.Equal("B", XmlMemberManager.GetXmlMemberInfo(typeof(Named), "attribute").MemberInfo.Name);
            Assert.Equal("C", XmlMemberManager.GetXmlMemberInfo(typeof(Named), "xmlText").MemberInfo.Name);
            // The DataMember name wins over the XmlElement name, so "ignored" then finds nothing.
            Assert.Equal("D", XmlMemberManager.GetXmlMemberInfo(typeof(Named), "contract").MemberInfo.Name);
            Assert.Null(XmlMemberManager.GetXmlMemberInfo(typeof(Named), "ignored"));
            // A field with no attribute is still found, here under the lower-case name "mood".
            XmlMemberInfo mood = XmlMemberManager.GetXmlMemberInfo(typeof(Named), "mood");
            Assert.Equal("Mood", mood.MemberInfo.Name);
            Assert.Null(XmlMemberManager.GetXmlMemberInfo(typeof(Named), "missing"));

            Named named = new Named();
            // The string is turned into the enum value of the member's type.
            mood.SetValue(named, "RQO");
            Assert.Equal(x_ActMoodDocumentObservation.RQO, named.Mood);

            // An unnamed XmlElement is matched as "first", while an unnamed XmlAttribute is
            // matched as "Second".
            Assert.Equal("First", XmlMemberManager.GetXmlMemberInfo(typeof(Unnamed), "first").MemberInfo.Name);
            Assert.Equal("Second", XmlMemberManager.GetXmlMemberInfo(typeof(Unnamed), "Second").MemberInfo.Name);
        }

        [Fact]
        public void XmlMembers_LookedUpFromSeveralThreadsAtOnce()
        {
            for (int round = 0; round < 500; round++)
            {
                // Clearing the cache makes the four parallel lookups race to fill it again each
                // round, and repeating 500 times raises the chance that they overlap.
                XmlMemberManager.ClearDictionary();
                System.Threading.Tasks.Parallel.For(0, 4, i => Assert.NotNull(XmlMemberManager.GetXmlMemberInfo(typeof(Section), "title")));
            }
        }

        [Fact]
        public void Occurrences_CheckBothBounds()
        {
            Occurrences occurrences = new Occurrences(1, 3);
            // Both bounds count as valid: 1..3 accepts 3 and rejects 0 and 4, and a null maximum
            // leaves the count unbounded.
            Assert.False(occurrences.IsValidOccurrence(0));
            Assert.True(occurrences.IsValidOccurrence(3));
            Assert.False(occurrences.IsValidOccurrence(4));
            Assert.True(new Occurrences(1, null).IsValidOccurrence(100));
        }

        [Fact]
        public void Terminologies_FoundByNameAndByCodeSystem()
        {
            Assert.Same(Terminologies.LOINC, Terminologies.GetTerminology("LOINC"));
            Assert.Same(Terminologies.SNOMED_CT, Terminologies.GetTerminologyByID("2.16.840.1.113883.6.96"));
            Assert.True(Terminologies.HasTerminologyByID("2.16.840.1.113883.5.112"));
            Assert.False(Terminologies.HasTerminology("UCUM"));
            // UCUM has a code system, yet the by-ID lookup returns null for it.
            Assert.Null(Terminologies.GetTerminologyByID(Terminologies.UCUM.CodeSystem));
        }
    }
}
