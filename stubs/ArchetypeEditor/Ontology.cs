// Stand-in for the archetype editor's ontology classes: the editor's language settings, its
// ontology of a parsed archetype and the manager that lays that ontology out in tables.
using System.Data;
using ArchetypeEditor.ArchetypeEditor.ADL_Classes;
using EiffelSoftware.Library.Base.kernel;
using EiffelSoftware.Library.Base.structures.table;
using openehr.adl_parser.@interface;
using openehr.openehr.am.archetype;
using openehr.openehr.am.archetype.ontology;

namespace ArchetypeEditor
{
    public static class OceanArchetypeEditor
    {
        public static string DefaultLanguageCode;
        public static string SpecificLanguageCode;
    }

    public class ArchetypeID
    {
        private readonly string _value;

        public ArchetypeID(string value)
        {
            _value = value;
        }

        public override string ToString()
        {
            return _value;
        }
    }

    public class OntologyManager
    {
        public ADL_Ontology Ontology { get; set; }

        /// <summary>Rows of "code", "text" and "description", a row per constraint code.</summary>
        public DataTable ConstraintDefinitionTable { get; private set; }

        /// <summary>Rows of "ID", "Terminology" and "CodePhrase", a row per bound constraint code and terminology.</summary>
        public DataTable ConstraintBindingsTable { get; private set; }

        public void PopulateAllTerms()
        {
            ConstraintDefinitionTable = NewTable("code", "text", "description");
            ConstraintBindingsTable = NewTable("ID", "Terminology", "CodePhrase");
            ARCHETYPE_ONTOLOGY ontology = Ontology.Archetype.ontology();

            HASH_TABLE_REFERENCE_REFERENCE terms = (HASH_TABLE_REFERENCE_REFERENCE)ontology.constraint_definitions().item(EiffelSoftware.Library.Base.kernel.Create.STRING_8.make_from_cil(Ontology.LanguageCode));
            foreach (object code in Keys(terms))
            {
                ARCHETYPE_TERM term = (ARCHETYPE_TERM)terms.item(code);
                ConstraintDefinitionTable.Rows.Add(code.ToString(), Text(term.text()), Text(term.description()));
            }
            foreach (object terminology in Keys(ontology.constraint_bindings()))
            {
                HASH_TABLE_REFERENCE_REFERENCE bindings = (HASH_TABLE_REFERENCE_REFERENCE)ontology.constraint_bindings().item(terminology);
                foreach (object code in Keys(bindings))
                {
                    ConstraintBindingsTable.Rows.Add(code.ToString(), terminology.ToString(), ((ANY)bindings.item(code)).@out().to_cil());
                }
            }
        }

        private static DataTable NewTable(params string[] columns)
        {
            DataTable table = new DataTable();
            foreach (string column in columns)
            {
                table.Columns.Add(column, typeof(string));
            }
            return table;
        }

        private static object[] Keys(HASH_TABLE_REFERENCE_REFERENCE table)
        {
            return table == null ? new object[0] : table.keys().internal_native_array();
        }

        private static string Text(STRING_8 text)
        {
            return text == null ? null : text.to_cil();
        }
    }
}

namespace ArchetypeEditor.ArchetypeEditor.ADL_Classes
{
    /// <summary>
    /// The ontology of the archetype that the interface parsed, in the language that
    /// OceanArchetypeEditor.DefaultLanguageCode names where the archetype defines its constraints
    /// in it, else in the archetype's original language.
    /// The flag, which the library passes as false, is not used.
    /// </summary>
    public class ADL_Ontology
    {
        public ADL_Ontology(ref ADL_INTERFACE adlInterface, bool flag)
        {
            Archetype = adlInterface.archetype();
            LanguageCode = OceanArchetypeEditor.DefaultLanguageCode;
            if (Archetype.ontology().constraint_definitions().item(EiffelSoftware.Library.Base.kernel.Create.STRING_8.make_from_cil(LanguageCode ?? "")) == null)
            {
                LanguageCode = Archetype.original_language().code_string().to_cil();
            }
        }

        public ARCHETYPE Archetype { get; private set; }

        public string LanguageCode { get; private set; }
    }
}
