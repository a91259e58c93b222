/*
 * Gives the tests one sample archetype, parsed from vital_signs.adl beside the test assembly, and
 * Parse, which wraps a definition and an optional ontology in a fixed header before parsing. Test
 * parallelization is off for the whole assembly.
 */
using System;
using System.IO;
using MinoTia.Archetypes.Model;
using MinoTia.Utilities;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MinoTia.Archetypes.Tests
{
    /// <summary>
    /// The example's sample archetype, and short archetypes around a definition of a test's own.
    /// </summary>
    internal static class Adl
    {
        internal static readonly string SamplePath = Path.Combine(AppContext.BaseDirectory, "vital_signs.adl");

        /// <summary>
        /// Built once per run and shared by all tests, so they can compare its objects by
        /// reference.
        /// </summary>
        internal static readonly Archetype Sample = new Archetype(SamplePath);

        internal static Archetype Parse(string definition, string ontology = "")
        {
            return ArchetypeUtil.ParseArchetype(
                "archetype (adl_version=1.4)\n\tHL7-CDA-ClinicalDocument.test.v1\nconcept\n\t[at0000]\n"
                + "language\n\toriginal_language = <[ISO_639-1::en]>\n"
                + "description\n\toriginal_author = <[\"name\"] = <\"T\">>\n\tlifecycle_state = <\"AuthorDraft\">\n"
                + "\tdetails = <[\"en\"] = <language = <[ISO_639-1::en]>>>\n"
                + "definition\n" + definition + "\nontology\n" + ontology);
        }
    }
}
