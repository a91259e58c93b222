/*
 * Wraps an openEHR C_CODE_PHRASE constraint, copying its terminology identifier and code list into
 * CLR strings and keeping the source object and owning archetype alongside. The constructor fills
 * everything once, and the code list is exposed as a live list with no setter.
 */
using System;
using System.Collections.Generic;
using openehr.openehr.am.openehr_profile.data_types.text;
using MinoTia.Archetypes.Model;
using EiffelSoftware.Library.Base.kernel;
using openehr.openehr.rm.support.identification;

namespace MinoTia.Archetypes.Model
{
    [Serializable]
    public class CodedTerm
    {
        private String _terminologyId;
        private List<String> _codes = new List<String>();
        private Archetype _archetype;
        private openehr.openehr.am.openehr_profile.data_types.text.C_CODE_PHRASE _sourceCodedTerm;
        private Occurrences _occurrences;

        public String TerminologyId
        {
            get
            {
                return _terminologyId;
            }
            set
            {
                _terminologyId = value;
            }
        }

        /// <summary>
        /// Returns the list created with the object, so callers add or remove codes in place rather
        /// than replacing the list.
        /// </summary>
        public List<String> Codes
        {
            get
            {
                return _codes;
            }
        }

        public Archetype Archetype
        {
            get
            {
                return _archetype;
            }
            set
            {
                _archetype = value;
            }
        }

        public openehr.openehr.am.openehr_profile.data_types.text.C_CODE_PHRASE SourceCodedTerm
        {
            get
            {
                return _sourceCodedTerm;
            }
            set
            {
                _sourceCodedTerm = value;
            }
        }

        public Occurrences Occurrences
        {
            get
            {
                return _occurrences;
            }
            set
            {
                _occurrences = value;
            }
        }

        public CodedTerm(Archetype archetype, openehr.openehr.am.openehr_profile.data_types.text.C_CODE_PHRASE codedTerm)
        {
            _sourceCodedTerm = codedTerm;
            _archetype = archetype;
            // The terminology id is read as an OBJECT_ID, its value is cast to an Eiffel general
            // string, and to_cil converts it to a CLR string.
            _terminologyId = ((STRING_GENERAL)((OBJECT_ID)codedTerm.terminology_id()).value()).to_cil();

            // The code list is walked from index 1 through count inclusive, matching the 1-based
            // i_th accessor; an empty list adds no codes.
            for (int i = 1; i <= codedTerm.code_list().count(); i++)
            {
                STRING_8 v = codedTerm.code_list().i_th(i) as STRING_8;
                _codes.Add(((STRING_GENERAL)v).to_cil());
            }

            // occurrences
            _occurrences = new Occurrences(((openehr.openehr.am.archetype.constraint_model.C_OBJECT)codedTerm).occurrences());
        }
    }
}
