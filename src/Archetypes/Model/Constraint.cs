/*
 * Wraps one constraint definition of an archetype, made of an id, a code, a text and a
 * description, taken either from arguments or from a row of the archetype's
 * ConstraintDefinitionTable. Both constructors go through Initialize, which also builds a
 * ConstraintBinding for the code, so creating a Constraint reads the archetype's
 * ConstraintBindingsTable as well. GetConstraint finds a definition row by code, and
 * GetTerminologyBinding then exposes the key/value pairs bound to one terminology.
 */
using System;
using System.Data;

namespace MinoTia.Archetypes.Model
{
    [Serializable]
    public class Constraint
    {

        private string _id;
        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        // code
        private string _code;
        public string Code
        {
            get { return _code; }
            set { _code = value; }
        }

        private string _text;
        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        /// <value>The text.</value>
        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        private string _description;
        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        private ConstraintBinding _binding;
        public ConstraintBinding Binding
        {
            get { return _binding; }
            set { _binding = value; }
        }

        private Occurrences _occurences;
        /// <summary>
        /// The Occurences of this constraint
        /// </summary>
        public Occurrences Occurences
        {
            get { return _occurences; }
            set { _occurences = value; }
        }

        /// <summary>
        /// Set only in Initialize and has no setter, so a Constraint stays tied to the archetype it
        /// was built with.
        /// </summary>
        private Archetype _archetype;
        /// <summary>
        /// The Archetype that this Constraint applies to
        /// </summary>
        public Archetype Archetype
        {
            get { return _archetype; }
        }

        /// <summary>
        /// Initializes the specified archetype.
        /// </summary>
        /// <param name="archetype">The archetype.</param>
        /// <param name="id">The id.</param>
        /// <param name="code">The code.</param>
        /// <param name="text">The text.</param>
        /// <param name="description">The description.</param>
        private void Initialize(Archetype archetype, string id, string code, string text, string description)
        {
            _id = id;
            _code = code;
            _text = text;
            _description = description;
            _archetype = archetype;
            // Must follow the assignments of _archetype and _code, because the binding is built
            // from those fields at once. A null archetype makes the binding constructor throw when
            // it reads the ontology tables.
            _binding = new ConstraintBinding(this._archetype, this._code);
        }

        public Constraint(Archetype archetype, string id, string code, string text, string description)
        {
            Initialize(archetype, id, code, text, description);
        }

        public Constraint(Archetype archetype, DataRow row)
        {
            string id = null;
            string code = null;
            string text = null;
            string description = null;


            // Each column is optional. A column missing from the table leaves that value null
            // rather than failing, so a table with only code and text still yields a Constraint.
            if (row.Table.Columns.Contains("id"))
            {
                id = (string)row["id"];
            }
            if (row.Table.Columns.Contains("code"))
            {
                code = (string)row["code"];
            }
            if (row.Table.Columns.Contains("text"))
            {
                text = (string)row["text"];
            }
            if (row.Table.Columns.Contains("description"))
            {
                description = (string)row["description"];
            }

            Initialize(archetype, id, code, text, description);
        }

        #region Helper Methods

        /// <summary>
        /// Gets the constraint.
        /// </summary>
        /// <param name="archetype">The archetype.</param>
        /// <param name="code">The code.</param>
        /// <returns></returns>
        public static Constraint GetConstraint(Archetype archetype, string code)
        {
            // A null archetype yields null before any ontology lookup is attempted.
            if (archetype == null) return null;

            DataTable dt = archetype.OntologyManager.ConstraintDefinitionTable;

            // Scans rows in order and returns a new Constraint for the first row whose code equals
            // the argument. With no match or no rows the result is null. Unlike the row
            // constructor, this reads the code column without checking for it, so the table must
            // have that column.
            foreach (DataRow row in dt.Rows)
            {
                if ((string)row["code"] == code)
                {
                    return new Constraint(archetype, row);
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the terminology binding.
        /// </summary>
        /// <param name="terminology">The terminology.</param>
        /// <returns></returns>
        public System.Collections.Generic.Dictionary<string, string> GetTerminologyBinding(string terminology)
        {
            // Null covers three cases: there is no binding, the binding has no terminologies, or
            // it has none under this name. The dictionary returned is the binding's own instance,
            // so changes to it show in later calls.
            if (_binding == null || _binding.TerminologiesBindings.Count == 0 || !_binding.TerminologiesBindings.ContainsKey(terminology)) { 
                return null;

            }
            else
            {
                return _binding.TerminologiesBindings[terminology];
            }
        }

        

        #endregion
    }
}
