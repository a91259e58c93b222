/*
 * Collects the terminology bindings of one constraint code in an archetype as a map from
 * terminology name to the key/value pairs parsed from each code phrase. The constructor runs
 * BuildBindings at once; it scans the archetype's ConstraintBindingsTable for rows whose ID equals
 * the code and passes each row's CodePhrase to BuildCodePhrasePairs. Parse problems are recorded
 * on the archetype's Status instead of being thrown.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using System.Collections.Generic;

namespace MinoTia.Archetypes.Model
{
    [Serializable]
    public class ConstraintBinding
    {
        /// <summary>
        /// _kvRegex.
        /// </summary>
        private static Regex _kvRegex = new Regex(@"[;]?(?<key>[^=]*)=(?<value>[^;]*)");

        private string _code;
        public string Code
        {
            get { return _code; }
            set { _code = value; }
        }

        private string _uri;
        /// <summary>
        /// Gets or sets the URI.
        /// </summary>
        /// <value>The URI.</value>
        public string Uri
        {
            get { return _uri; }
            set { _uri = value; }
        }

        private Archetype _archetype;
        public Archetype Archetype
        {
            get { return _archetype; }
        }

        /// <summary>
        /// _terminologiesBindings.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> _terminologiesBindings = new Dictionary<string, Dictionary<string, string>>();

        /// <summary>
        /// Gets the Dictionary as [&lt;Terminology, [&lt;CodeValue,TerminologyValue&gt;]&gt;]
        /// </summary>
        /// <value>The terminologies bindings.</value>
        public Dictionary<string, Dictionary<string, string>> TerminologiesBindings
        {
            get { return _terminologiesBindings; }
        }

        public ConstraintBinding(Archetype archetype, string code)
        {
            _archetype = archetype; _code = code; BuildBindings();

        }
        /// <summary>
        /// Builds the bindings.
        /// </summary>
        private void BuildBindings()
        {

            foreach (DataRow row in _archetype.OntologyManager.ConstraintBindingsTable.Rows)
            {
                if ((string)row["ID"] == this._code) // first we find the node we are looking for
                {
                    string Terminology = (string)row["Terminology"];
                    Dictionary<string, string> values = null; ;
                    // Rows for the same terminology share one dictionary, so their pairs merge.
                    // The entry is added before parsing, so a row with an empty or malformed
                    // phrase still leaves an empty dictionary under its terminology.
                    if (!this._terminologiesBindings.ContainsKey(Terminology))
                    {
                        values = new Dictionary<string, string>();
                        this._terminologiesBindings.Add(Terminology, values);
                    }
                    else
                    {
                        values = this._terminologiesBindings[Terminology];
                    }
                    string codePhrase = (string)row["CodePhrase"];
                    // Overwritten for each matching row, so Uri ends up holding the code phrase of
                    // the last matching row.
                    _uri = codePhrase;
                    BuildCodePhrasePairs(values, codePhrase);
                }
            }

        }

        #region Code Phrase Parser
        /// <summary>
        /// Builds the code phrase pairs.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <param name="codePhrase">The code phrase.</param>
        private void BuildCodePhrasePairs(Dictionary<string, string> values, string codePhrase)
        {
            if (string.IsNullOrEmpty(codePhrase))
            {
                _archetype.Status.AddError("Constraint codePhrase is null for code = [" + _code + "]");
                return;
            }
            // Only the part after a single '?' is parsed. A phrase with no '?' or with more than
            // one splits into a count other than two and is rejected.
            string[] temp = codePhrase.Split('?');
            if (temp.Length != 2 || !_kvRegex.IsMatch(temp[1]))
            {
                _archetype.Status.AddError("Bad format for codePhrase for constraint [" + _code + "]");
                return;
            }

            MatchCollection matches = _kvRegex.Matches(temp[1]);
            foreach (System.Text.RegularExpressions.Match match in matches)
            {
                string key = match.Groups["key"].Value;
                string value = match.Groups["value"].Value;
                // Dictionary.Add throws on a repeated key, whether the key repeats within one
                // phrase or across rows merged into the same terminology.
                values.Add(key, value);

            }
        }
        #endregion

    }
}
