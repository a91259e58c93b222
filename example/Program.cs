/*
 * Loads an archetype from the path in the first argument, or from vital_signs.adl beside the
 * executable, and prints its id, author and lifecycle state. It then prints each coded section
 * with its sub-sections and entries, and for each entry the observation code constraints with
 * their terminology bindings and any intervals on value and effectiveTime. The exit code is 1 when
 * the source did not load or the parse failed, and 0 otherwise, also when no sections match.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using MinoTia.Archetypes.Definitions;
using MinoTia.Archetypes.Model;
using MinoTia.HL7.CDA;

namespace MinoTia.Example
{
    /// <summary>
    /// Loads an archetype, the sample where no path is given, and prints what the library answers.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Only the first argument is used; any further arguments are ignored.
            string path = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "vital_signs.adl");
            Archetype archetype = new Archetype(path);
            // Both checks run before any other member of the archetype is read; on failure only
            // the status state is printed.
            if (!archetype.SourceLoaded || !archetype.ParseSucceeded)
            {
                Console.WriteLine(archetype.Status.GetState());
                return 1;
            }

            Console.WriteLine(archetype.Status);
            Console.WriteLine("Id: " + archetype.Id);
            Console.WriteLine("Author: " + archetype.Description.Name);
            Console.WriteLine("Lifecycle state: " + archetype.Description.LifeCycleState);

            Match sections = archetype.GetSections();
            // A null Match means no sections; the archetype did parse, so the exit code is still
            // 0.
            if (sections == null)
            {
                Console.WriteLine("No sections");
                return 0;
            }
            foreach (MatchObject section in sections.Matches)
            {
                // A section without a code is skipped, because its code is the key for the
                // sub-section and entry lookups below.
                if (((Section)section.MObject).Code == null)
                {
                    continue;
                }
                string code = ((Section)section.MObject).Code.Code;
                // The path printed is that of the whole section match, so it is the same on every
                // line; only the code differs.
                Console.WriteLine("Section " + sections.Path + " code " + code);
                // The section code is looked up as a LOINC code, both for sub-sections here and
                // for entries below.
                Match subSections = archetype.GetSubSections(Terminologies.LOINC, code);
                Console.WriteLine("  Sub-sections: " + (subSections == null ? "none" : subSections.Path));
                Match entries = archetype.GetEntries(Terminologies.LOINC, code);
                if (entries == null)
                {
                    continue;
                }
                Console.WriteLine("  Entries: " + entries.Path);
                foreach (MatchObject entry in entries.Matches)
                {
                    PrintObservation(archetype, entry.MObject);
                }
            }
            return 0;
        }

        /// <summary>
        /// Queries three members of one entry: code for its constraints, then value and
        /// effectiveTime for intervals. When there is no code match the method returns at once, so
        /// value and effectiveTime are not printed either.
        /// </summary>
        private static void PrintObservation(Archetype archetype, object entry)
        {
            Match code = archetype.GetVariants(entry, "observation/code");
            if (code == null)
            {
                return;
            }
            Console.WriteLine("    Observation " + code.Path);
            foreach (Constraint constraint in code.Constraints)
            {
                Console.WriteLine("      Constraint " + constraint.Code + ": " + constraint.Text + " (" + constraint.Description + ")");
                // For each terminology named in the binding, prints every key/value pair that
                // GetTerminologyBinding gives for that name.
                foreach (string name in constraint.Binding.TerminologiesBindings.Keys)
                {
                    foreach (KeyValuePair<string, string> pair in constraint.GetTerminologyBinding(name))
                    {
                        Console.WriteLine("        " + name + ": " + pair.Key + " = " + pair.Value);
                    }
                }
            }
            foreach (string member in new string[] { "value", "effectiveTime" })
            {
                Match match = archetype.GetVariants(entry, "observation/" + member);
                // Only matches that carry an interval are printed; other constraints on these
                // members are left out.
                if (match != null && match.Interval != null)
                {
                    Interval interval = match.Interval;
                    // Included bounds print as brackets and excluded bounds as parentheses. A
                    // minimum of 0 that is included and a maximum of 200 that is excluded print as
                    // [0..200).
                    Console.WriteLine("      " + member + " " + (interval.MinIncluded ? "[" : "(") + Bound(interval.Min, interval.MinUnbounded)
                        + ".." + Bound(interval.Max, interval.MaxUnbounded) + (interval.MaxIncluded ? "]" : ")"));
                }
            }
        }

        /// <summary>
        /// Gives * for an unbounded side whatever the value holds, and a DateTime as its date
        /// alone. Anything else goes through the invariant culture, so 1.5 prints as 1.5 under
        /// every locale.
        /// </summary>
        private static string Bound(object value, bool unbounded)
        {
            if (unbounded)
            {
                return "*";
            }
            return value is DateTime ? ((DateTime)value).ToString("yyyy-MM-dd") : Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
