using System;
using System.Collections.Generic;
using MinoTia.ClinicalNotes.Utilities;
using EiffelSoftware.Library.Base.kernel;
using MinoTia.Archetypes.Model;

namespace MinoTia.Archetypes.Model
{
    /// <summary>
    /// Match encapsulates an OpenEHR RM path, and one or more Matches to openEHR Terminologies or Expansions
    /// </summary>
    [Serializable]
    public class Match
    {

        private static Match _ANY;
        /// <summary>
        /// The shared ANY match holds a single "*" object and no member info, so FirstValue on it
        /// returns "*" and never builds a coded value.
        /// </summary>
        static Match()
        {
            _ANY = new Match();
            _ANY._containerObject = null;
            _ANY.XmlMemberInfo = null;
            MatchObject mo = new MatchObject();
            mo.MObject = "*";
            _ANY.Matches.Add(mo);
        }

        public Interval Interval { get; set; }

        private List<CodedTerm> _codedTerms = new List<CodedTerm>();
        /// <summary>
        /// Gets the coded terms.
        /// </summary>
        /// <value>The coded terms.</value>
        public List<CodedTerm> CodedTerms { get { return _codedTerms; } }

        /// <summary>
        /// Gets the ANY.
        /// </summary>
        /// <value>The ANY.</value>
        public static Match ANY { get { return _ANY; } }

        private List<Constraint> _constraints = new List<Constraint>();
        /// <summary>
        /// Gets or sets the constraints.
        /// </summary>
        /// <value>The constraints.</value>
        public List<Constraint> Constraints
        {
            get { return _constraints; }
        }

        private string _path;
        /// <summary>
        /// Gets or sets the path.
        /// </summary>
        /// <value>The path.</value>
        public string Path
        {
            get { return _path; }
            set { _path = value; }
        }

        private object _containerObject;
        /// <summary>
        /// Gets or sets the container object.
        /// </summary>
        /// <value>The container object.</value>
        public object ContainerObject
        {
            get { return _containerObject; }
            set { _containerObject = value; }
        }

        private XmlMemberInfo _xmlMemberInfo;

        /// <summary>
        /// Gets or sets the XML member info.
        /// </summary>
        /// <value>The XML member info.</value>
        public XmlMemberInfo XmlMemberInfo
        {
            get { return _xmlMemberInfo; }
            set { _xmlMemberInfo = value; }
        }

        /// <summary>
        /// A new Match is Mandatory until set otherwise.
        /// </summary>
        private Existence _existence = Existence.Mandatory;
        /// <summary>
        /// Gets or sets the existence.
        /// </summary>
        /// <value>The existence.</value>
        public Existence Existence
        {
            get { return _existence; }
            set { _existence = value; }
        }

        private List<MatchObject> _matches = new List<MatchObject>();
        /// <summary>
        /// Gets the matches.
        /// </summary>
        /// <value>The matches.</value>
        public List<MatchObject> Matches { get { return _matches; } }



        public object FirstMatchValue
        {
            get
            {
                if (_matches.Count == 0) return null;

                MatchObject mo = _matches[0];
                return mo.MObject;
            }
        }

        /// <summary>
        /// _firstCodedValue
        /// </summary>
        private object _firstCodedValue;


        /// <summary>
        /// Gets the first coded term.
        /// </summary>
        /// <value>The first coded term.</value>
        public CodedTerm FirstCodedTerm
        {
            get
            {
                if (this._codedTerms.Count == 0)
                {
                    return null;
                }
                else
                {
                    return this._codedTerms[0];
                }
            }
        }

        /// <summary>
        /// Gets the first value.  Builds a coded value object as necessary (in the case of a coded term)
        /// </summary>
        /// <value>The first value.</value>
        public object FirstValue {
            get {
                // Explicit matches take precedence; coded terms are consulted only when Matches is
                // empty.
                if (_matches.Count != 0)
                {
                    MatchObject mo = _matches[0];
                    return mo.MObject;
                }
                else if (_codedTerms.Count != 0) 
                {
                    // The built coded value is cached; later changes to CodedTerms or
                    // XmlMemberInfo do not refresh it.
                    if (_firstCodedValue == null)
                    {
                        CodedTerm ct = this._codedTerms[0];
                        Archetypes.Definitions.Terminology t = null;
                        string codeSystem = null;
                        string codeSystemName = null;
                        // TerminologyId is tried first as a name, then as a code system ID; if
                        // neither is known it fills both code system and name.
                        if (Archetypes.Definitions.Terminologies.HasTerminology(ct.TerminologyId))
                        {
                            t = Archetypes.Definitions.Terminologies.GetTerminology(ct.TerminologyId);
                        }
                        else if (Archetypes.Definitions.Terminologies.HasTerminologyByID(ct.TerminologyId))
                        {
                            t = Archetypes.Definitions.Terminologies.GetTerminologyByID(ct.TerminologyId);
                        }

                        if (t == null)
                        {
                            codeSystem = codeSystemName = ct.TerminologyId;
                        }
                        else
                        {

                            codeSystem = t.CodeSystem;
                            codeSystemName = t.CodeSystemName;
                        }

                        #region Create Generic Coded Object
                        // Requires XmlMemberInfo to be set and its type to have a public
                        // parameterless constructor.
                        object mco = Activator.CreateInstance(this._xmlMemberInfo.XmlMemberType);

                        // Each of code, codeSystem and codeSystemName must resolve on the type; a
                        // null result makes the SetValue calls throw.
                        XmlMemberInfo xmi_codeString = XmlMemberManager.GetXmlMemberInfo(this._xmlMemberInfo.XmlMemberType, "code");
                        XmlMemberInfo xmi_codeSystem = XmlMemberManager.GetXmlMemberInfo(this._xmlMemberInfo.XmlMemberType, "codeSystem");
                        XmlMemberInfo xmi_codeSystemName = XmlMemberManager.GetXmlMemberInfo(this._xmlMemberInfo.XmlMemberType, "codeSystemName");

                        // Only the first code of the first term is used, and it must exist.
                        xmi_codeString.SetValue(mco, ct.Codes[0]);
                        xmi_codeSystem.SetValue(mco, codeSystem);
                        xmi_codeSystemName.SetValue(mco, codeSystemName);
                        #endregion
                        this._firstCodedValue = mco;
                    }
                    return this._firstCodedValue;
                }
                else 
                {
                    return null;
                }
            }
        }
        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return _path;
        }

    }
}
