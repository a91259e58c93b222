/*
 * Tests that archetypes load and report parse and build problems in Status, and that the
 * definition builds CDA objects and records list cardinalities. They also check that the
 * description is copied and that queries by code, member or path return Match objects with paths,
 * existence, occurrences, intervals and ontology constraints. Most tests read the shared
 * Adl.Sample and compare against objects reached through SampleSection. The others parse small
 * archetypes with Adl.Parse, which all share the same header.
 */
using System.Collections.Generic;
using System.IO;
using Archetypes.Common.Model;
using MinoTia.Archetypes.Definitions;
using MinoTia.Archetypes.Model;
using MinoTia.HL7.CDA;
using MinoTia.HL7.ITS;
using MinoTia.Utilities;
using openehr.adl_parser.@interface;
using Xunit;

namespace MinoTia.Archetypes.Tests
{
    public class ArchetypeTests
    {
        /// <summary>
        /// The OID that built LOINC codes carry as their CodeSystem; the queries also accept it
        /// wherever Terminologies.LOINC is passed.
        /// </summary>
        private const string Loinc = "2.16.840.1.113883.6.1";

        private static Section SampleSection()
        {
            // The first section of the structured body; the query tests compare results with it by
            // reference.
            return ((ClinicalDocument)Adl.Sample.DefinedObject).Component.StructuredBody.Component[0].Section;
        }

        [Fact]
        public void Load_FromTextFileAndOpenedInterface()
        {
            ADL_INTERFACE iface = Create.ADL_INTERFACE.make();
            iface.open_adl_file(EiffelSoftware.Library.Base.kernel.Create.STRING_8.make_from_cil(Adl.SamplePath));
            // The same sample three ways: text through ParseArchetype, a path through the
            // Archetype constructor, and an interface that has already opened the file. Each must
            // give the same id and no errors.
            Archetype[] loaded = { ArchetypeUtil.ParseArchetype(File.ReadAllText(Adl.SamplePath)), Adl.Sample, new Archetype(iface) };
            foreach (Archetype archetype in loaded)
            {
                Assert.True(archetype.SourceLoaded);
                Assert.True(archetype.ParseSucceeded);
                Assert.Equal("HL7-CDA-ClinicalDocument.vital_signs.v1", archetype.Id.ToString());
                Assert.Equal(0, archetype.Status.ErrorCount);
            }
            // Empty text gives null, not an archetype carrying errors.
            Assert.Null(ArchetypeUtil.ParseArchetype(""));
        }

        [Fact]
        public void Load_MissingFileAndSyntaxErrorAreReported()
        {
            // A missing file throws nothing: both flags are false and the single parser error
            // names the file.
            Archetype missing = new Archetype(Path.Combine(Path.GetTempPath(), "no-such-archetype.adl"));
            Assert.False(missing.SourceLoaded);
            Assert.False(missing.ParseSucceeded);
            Assert.Contains("no-such-archetype.adl", Assert.Single(missing.Status.ParserStatus.Errors).Text);

            Archetype broken = Adl.Parse("ClinicalDocument[at0000] matches {\n code matches {[LOINC::1]}\n component {\n}");
            Assert.True(broken.SourceLoaded);
            Assert.False(broken.ParseSucceeded);
            // A failed parse builds no object at all.
            Assert.Null(broken.DefinedObject);
            Assert.Equal(1, broken.Status.ErrorCount);
            Assert.Contains("line 14: expected 'matches'", broken.Status.ParserStatus.Errors[0].Text);
        }

        [Fact]
        public void Build_SetsMembersAndListsFromTheDefinition()
        {
            ClinicalDocument document = Assert.IsType<ClinicalDocument>(Adl.Sample.DefinedObject);
            Assert.Equal("34109-9", document.Code.Code);
            Assert.Equal(Loinc, document.Code.CodeSystem);
            Assert.Equal("LOINC", document.Code.CodeSystemName);

            Section section = SampleSection();
            Assert.Equal("Vital signs", section.Title);
            Assert.Equal("Heart rate", section.Component[0].Section.Title);
            // The second entry may occur 0..*: it has no upper bound, so it stays out of the list.
            Entry entry = Assert.Single(section.Entry);
            Assert.Equal(x_ActMoodDocumentObservation.EVN, entry.Observation.MoodCode);

            // CardinalityList is keyed by the built list objects themselves, so the lookup passes
            // section.Entry rather than a path.
            Cardinality entries = Adl.Sample.CardinalityList[section.Entry];
            Assert.Equal(1, entries.Lower);
            Assert.False(entries.IsUpperDefined);
            Assert.True(entries.IsOrdered);
            Assert.True(entries.IsUnique);
            Assert.False(entries.IsUnordered);
            Cardinality components = Adl.Sample.CardinalityList[section.Component];
            Assert.False(components.IsOrdered);
            Assert.True(components.IsUnordered);
            // Only attributes written with a cardinality are recorded, three in the sample.
            Assert.Equal(3, Adl.Sample.CardinalityList.Count);

            Archetype set = Adl.Parse("Section[at0000] matches { entry cardinality matches {0..*; unordered; unique} matches { Entry[at0001] matches {*} } }");
            // IsUnordered is true although the list is unique, so it follows only the missing
            // "ordered". The stub's is_bag differs: it also needs unique to be false.
            Cardinality unorderedUnique = Assert.Single(set.CardinalityList.Values);
            Assert.True(unorderedUnique.IsUnordered);
        }

        [Fact]
        public void Build_ReportsUnknownMembersTypesAndMisplacedCardinality()
        {
            Archetype archetype = Adl.Parse(@"
ClinicalDocument[at0000] matches {
    author matches {""x""}
    component matches {
        Component2[at0001] matches {
            structuredBody matches { Body[at0002] matches {*} }
        }
    }
}");
            // The build problems below leave ParseSucceeded true.
            Assert.True(archetype.ParseSucceeded);
            // A member that ClinicalDocument lacks is only a warning, and the warning quotes the
            // attribute name in brackets.
            Assert.Contains("[author]", Assert.Single(archetype.Status.Warnings).Text);
            // An unknown type is an error quoting the name in lower case, and the member it would
            // fill stays null.
            Assert.Contains("\"body\"", Assert.Single(archetype.Status.Errors).Text);
            Assert.Null(((ClinicalDocument)archetype.DefinedObject).Component.StructuredBody);

            Archetype notList = Adl.Parse(@"Section[at0000] matches { title cardinality matches {0..*} matches {""x""} }");
            // A cardinality on a member that is not a list is only a warning; the value is still
            // set.
            Assert.Contains("is not a list", Assert.Single(notList.Status.Warnings).Text);
            Assert.Equal("x", ((Section)notList.DefinedObject).Title);
        }

        [Fact]
        public void Description_CopiesAuthorContributorsStateAndDetails()
        {
            ArchetypeDescription description = Adl.Sample.Description;
            Assert.Equal("Ana Lima", description.Name);
            Assert.Equal("ana.lima@example.org", description.Email);
            Assert.Equal("MinoTia", description.Organisation);
            Assert.Equal("2026-12-13", description.Date);
            // Contributors keep the order in which the ADL lists them.
            Assert.Equal(new List<string> { "Rui Costa", "Marta Silva" }, description.OtherContributors);
            Assert.Equal("AuthorDraft", description.LifeCycleState);
            Assert.Equal("http://example.org/archetypes/cda", description.ArchetypePackageURI);

            DescriptionItem english = description.Details["en"];
            // The language comes back as terminology::code, without the brackets of the ADL form.
            Assert.Equal("ISO_639-1::en", english.Language);
            Assert.StartsWith("To record", english.Purpose);
            Assert.StartsWith("Use for", english.Use);
            Assert.Equal("Not for continuous monitoring.", english.Misuse);
            Assert.Equal("Copyright 2026 MinoTia", english.Copyright);
            Assert.Equal(3, english.Keywords.Count);
            // OriginalResourceUri and Details are keyed by the dADL keys as written, here "en" and
            // "reviewed".
            Assert.Equal("http://example.org/archetypes/cda/vital_signs", english.OriginalResourceUri["en"]);
            Assert.Equal("no", english.Details["reviewed"]);
        }

        [Fact]
        public void Description_LeavesWhatIsNotWrittenNull()
        {
            // The Adl.Parse header writes only the author's name, the lifecycle state and an
            // English detail holding just the language.
            ArchetypeDescription description = Adl.Parse("Section[at0000] matches {*}").Description;
            Assert.Equal("T", description.Name);
            Assert.Null(description.Email);
            // Unwritten lists come back null, not empty.
            Assert.Null(description.OtherContributors);
            Assert.Null(description.ArchetypePackageURI);
            Assert.Null(description.Details["en"].Purpose);
            Assert.Null(description.Details["en"].Keywords);
        }

        [Fact]
        public void Query_FindsSectionsSubSectionsEntriesAndRoots()
        {
            Archetype sample = Adl.Sample;
            Match sections = sample.GetSections();
            // The Match holds the built Section itself, not a copy.
            Assert.Same(SampleSection(), Assert.Single(sections.Matches).MObject);

            // GetSubSections gives the sections inside the section coded 8716-3. GetRoot shows
            // that section to be the sample's top section, and its first subsection is Heart rate.
            Match subSections = sample.GetSubSections(Terminologies.LOINC, "8716-3");
            // A Terminology and its OID select the same query, and the same Match instance comes
            // back.
            Assert.Same(subSections, sample.GetSubSections(Loinc, "8716-3"));
            Assert.Equal("Heart rate", ((Section)subSections.FirstMatchValue).Title);

            Match entries = sample.GetEntries(Terminologies.LOINC, "8716-3");
            // The bracketed [OID::code] string is a third form of the same query.
            Assert.Same(entries, sample.GetEntries("[" + Loinc + "::8716-3]"));
            // Two matches although section.Entry holds one: the 0..* variant is matched from the
            // definition even though it stays out of the built list.
            Assert.Equal(2, entries.Matches.Count);

            Assert.Same(SampleSection(), sample.GetRoot(Terminologies.LOINC, "8716-3"));
            // A code together with a member name is the same query as GetEntries.
            Assert.Same(entries, sample.GetVariants(Terminologies.LOINC, "8716-3", "entry"));
            // Paths may use backslashes as here or slashes as below; this path reaches the same
            // Match as GetSections.
            Assert.Same(sections, sample.GetVariants(sample.DefinedObject, @"component\structuredBody\component\section"));

            // An unknown code, an unknown path step and an object outside the archetype each give
            // null rather than an empty Match.
            Assert.Null(sample.GetRoot(Terminologies.LOINC, "0000-0"));
            Assert.Null(sample.GetSubSections(Terminologies.LOINC, "0000-0"));
            Assert.Null(sample.GetVariants(sample.DefinedObject, "component/nothing"));
            Assert.Null(sample.GetVariants(new Section(), "entry"));
        }

        [Fact]
        public void Query_RejectsBadArguments()
        {
            Archetype sample = Adl.Sample;
            // A null or empty code, a Terminology with nothing set, a null code string and an
            // empty path each throw ArgumentException.
            Assert.Throws<System.ArgumentException>(() => sample.GetSubSections((Terminology)null, "8716-3"));
            Assert.Throws<System.ArgumentException>(() => sample.GetSubSections(Loinc, ""));
            Assert.Throws<System.ArgumentException>(() => sample.GetEntries(new Terminology(), "8716-3"));
            Assert.Throws<System.ArgumentException>(() => sample.GetRoot(Terminologies.LOINC, null));
            Assert.Throws<System.ArgumentException>(() => sample.GetVariants(Terminologies.LOINC, "", "entry"));
            Assert.Throws<System.ArgumentException>(() => sample.GetVariants((string)null, "entry"));
            Assert.Throws<System.ArgumentException>(() => sample.GetVariants(sample.DefinedObject, ""));
        }

        [Fact]
        public void Constraint_HasItsDefinitionAndTerminologyBinding()
        {
            Match code = Adl.Sample.GetVariants(SampleSection().Entry[0], "observation/code");
            // The sample writes [ac0001] on observation/code, so exactly one constraint is found.
            Constraint constraint = Assert.Single(code.Constraints);
            Assert.Equal("ac0001", constraint.Code);
            // Text and description come from the ontology in the language that ADL_Ontology chose.
            Assert.Equal("Heart rate", constraint.Text);
            Assert.Equal("A vital sign code for the heart rate", constraint.Description);
            Assert.Equal("terminology:SNOMED_CT?subset=vital_signs;concept=364075005", constraint.Binding.Uri);
            Dictionary<string, string> binding = constraint.GetTerminologyBinding("SNOMED_CT");
            // The query part of the URI is split into pairs:
            // "subset=vital_signs;concept=364075005" gives subset → vital_signs and concept →
            // 364075005.
            Assert.Equal("vital_signs", binding["subset"]);
            Assert.Equal("364075005", binding["concept"]);
            // A terminology with no binding for the code gives null.
            Assert.Null(constraint.GetTerminologyBinding("LOINC"));
        }

        [Fact]
        public void Constraint_BadCodePhraseIsAnErrorAndAnUnknownReferenceIsDropped()
        {
            // Here ac0001 is bound to a code phrase instead of a URI, and ac0009 has no entry in
            // the ontology.
            Archetype archetype = Adl.Parse(
                "Observation[at0000] matches { code matches {[ac0001]} value matches {[ac0009]} }",
                "constraint_definitions = <[\"en\"] = <items = <[\"ac0001\"] = <text = <\"t\"> description = <\"d\">>>>>\n"
                + "constraint_binding = <[\"SNOMED_CT\"] = <items = <[\"ac0001\"] = <[SNOMED_CT::123]>>>>");
            Assert.Contains(archetype.Status.Errors, e => e.Text.StartsWith("Bad format for codePhrase"));
            // Despite the error, the ac0001 constraint is still kept.
            Assert.Single(archetype.GetVariants(archetype.DefinedObject, "code").Constraints);
            // The unknown reference leaves an empty list, not null.
            Assert.Empty(archetype.GetVariants(archetype.DefinedObject, "value").Constraints);
        }

        [Fact]
        public void Match_GivesPathExistenceOccurrencesValuesAndIntervals()
        {
            Archetype sample = Adl.Sample;
            Entry entry = SampleSection().Entry[0];
            Match value = sample.GetVariants(entry, "observation/value");
            // Every step ends in a backslash, and coded objects carry [OID::code] after their type
            // or member name.
            Assert.Equal(@"ClinicalDocument[" + Loinc + @"::34109-9]\component\structuredBody\component\section[" + Loinc
                + @"::8716-3]\entry\observation\value\", value.Path);
            Assert.Equal(Existence.Mandatory, value.Existence);
            Assert.Equal(0, value.Interval.Min);
            Assert.Equal(300, value.Interval.Max);
            // The integer range 0..300 is bounded on both sides.
            Assert.False(value.Interval.MaxUnbounded);

            Match time = sample.GetVariants(entry, "observation/effectiveTime");
            Assert.Equal(Existence.Optional, time.Existence);
            // The ISO date bounds of the constraint come back as DateTime values.
            Assert.Equal(new System.DateTime(2000, 1, 1), time.Interval.Min);
            Assert.Equal(new System.DateTime(2026, 12, 31), time.Interval.Max);

            List<MatchObject> entries = sample.GetEntries(Terminologies.LOINC, "8716-3").Matches;
            Assert.Equal(1, entries[0].Occurences.Min);
            Assert.Equal(3, entries[0].Occurences.Max);
            Assert.Equal(0, entries[1].Occurences.Min);
            // The 0..* variant gives a null Max for its occurrences, whereas Interval uses the
            // MaxUnbounded flag instead.
            Assert.Null(entries[1].Occurences.Max);
            Interval real = sample.GetVariants(entries[1].MObject, "observation/value").Interval;
            // The second entry's value has a real range, so its bounds are doubles.
            Assert.Equal(30.0, real.Min);
            Assert.Equal(45.0, real.Max);

            CE code = Assert.IsType<CE>(sample.GetVariants(SampleSection(), "code").FirstValue);
            // FirstValue is the built CE object itself, the one set on the section.
            Assert.Same(SampleSection().Code, code);
            Assert.Equal("LOINC", code.CodeSystemName);
        }

        [Fact]
        public void Match_CodedValueOfAnUnknownTerminologyAndExistenceNone()
        {
            Archetype archetype = Adl.Parse("Section[at0000] matches { code matches {[ICD10::A01]} title existence matches {0..0} matches {\"x\"} }");
            CE code = ((Section)archetype.DefinedObject).Code;
            Assert.Equal("A01", code.Code);
            Assert.Equal("ICD10", code.CodeSystem);
            // Unlike LOINC, which gets its OID as CodeSystem, this unknown terminology puts its
            // own name in both fields.
            Assert.Equal("ICD10", code.CodeSystemName);
            // Existence {0..0} gives Existence.None, even though the definition still writes a
            // title.
            Assert.Equal(Existence.None, archetype.GetVariants(archetype.DefinedObject, "title").Existence);
        }
    }
}
