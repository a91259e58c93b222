/*
 * Copies an openEHR resource description from the ADL parser's Eiffel-based library into plain
 * .NET strings, lists and dictionaries. Callers can then read the author, contributors, lifecycle
 * state and details without handling Eiffel types. The constructor that takes a
 * RESOURCE_DESCRIPTION does all the conversion in one pass and keeps the source object. The
 * default constructor leaves every field unset. Name, Email, Organisation and Date are lookups
 * into the converted author table by fixed lowercase keys.
 */
using System;
using System.Collections.Generic;
using openehr.openehr.rm.common.resource;
using EiffelSoftware.Library.Base.kernel;
using EiffelSoftware.Library.Base.structures.access;

namespace Archetypes.Common.Model
{
    [Serializable]
    public class ArchetypeDescription
    {
        /// <summary>
        /// The description exactly as passed to the constructor, kept next to the converted copies
        /// below.
        /// </summary>
        private RESOURCE_DESCRIPTION _adlArchetypeDescription;
        private string _archetypePackageURI;
        /// <summary>
        /// Author entries keyed by the same strings as the Eiffel table. The convenience getters
        /// expect lowercase keys such as "name" and "email".
        /// </summary>
        private Dictionary<string, string> _originalAuthor;
        private List<string> _otherContributors;
        private string _lifeCycleState;
        private Dictionary<string, DescriptionItem> _details;


        public RESOURCE_DESCRIPTION ADLArchetypeDescription
        {
            get { return _adlArchetypeDescription; }
            set { _adlArchetypeDescription = value; }
        }

        public string ArchetypePackageURI
        {
            get { return _archetypePackageURI; }
            set { _archetypePackageURI = value; }
        }

        public Dictionary<string, string> OriginalAuthor
        {
            get { return _originalAuthor; }
            set { _originalAuthor = value; }
        }

        public List<string> OtherContributors
        {
            get { return _otherContributors; }
            set { _otherContributors = value; }
        }

        public string LifeCycleState
        {
            get { return _lifeCycleState; }
            set { _lifeCycleState = value; }
        }

        public Dictionary<string, DescriptionItem> Details
        {
            get { return _details; }
            set { _details = value; }
        }

        public string Name
        {
            get
            {
                // ContainsKey is checked first because the Dictionary indexer throws
                // KeyNotFoundException on a missing key. An absent entry therefore gives null
                // instead of an exception.
                if (!_originalAuthor.ContainsKey("name"))
                {
                    return null;
                }
                return _originalAuthor["name"];
            }
        }

        public string Email
        {
            get
            {
                if (!_originalAuthor.ContainsKey("email"))
                {
                    return null;
                }
                return _originalAuthor["email"];
            }
        }

        public string Organisation
        {
            get
            {
                if (!_originalAuthor.ContainsKey("organisation"))
                {
                    return null;
                }
                return _originalAuthor["organisation"];
            }
        }

        public string Date
        {
            get
            {
                if (!_originalAuthor.ContainsKey("date"))
                {
                    return null;
                }
                return _originalAuthor["date"];
            }
        }


        public ArchetypeDescription()
        {
        }


        public ArchetypeDescription(RESOURCE_DESCRIPTION archetypeDescription)
        {
            _adlArchetypeDescription = archetypeDescription;

            // The package URI is optional. When it is absent, ArchetypePackageURI stays null.
            if (archetypeDescription.resource_package_uri() != null)
            {
                _archetypePackageURI = archetypeDescription.resource_package_uri().as_string().to_cil();
            }


            _originalAuthor = new Dictionary<string, string>();
            // The keys are read from the native array behind the Eiffel table. Null slots in that
            // array are skipped, so only real keys are copied.
            foreach (object obj in (object[])archetypeDescription.original_author().keys().internal_native_array())
            {
                if (obj != null)
                {
                    string key = obj.ToString();
                    // The value is fetched again from the Eiffel table with an Eiffel STRING_8
                    // built from the .NET key, then turned back into a .NET string.
                    _originalAuthor.Add(key, ((TABLE_REFERENCE_REFERENCE)archetypeDescription.original_author()).item(EiffelSoftware.Library.Base.kernel.Create.STRING_8.make_from_cil(key)).ToString());
                }
            }

            // When the source has no contributor list, OtherContributors stays null rather than
            // becoming an empty list.
            if (archetypeDescription.other_contributors() != null)
            {
                _otherContributors = new List<string>();
                // Eiffel lists are 1-based, so i runs from 1 to count inclusive. For example, a
                // count of 3 reads items 1, 2 and 3.
                for (int i = 1; i <= archetypeDescription.other_contributors().count(); i++)
                {
                    _otherContributors.Add(archetypeDescription.other_contributors().i_th(i).ToString());
                }
            }
            _lifeCycleState = archetypeDescription.lifecycle_state().to_cil();
            _details = new Dictionary<string, DescriptionItem>();
            foreach (object obj in (object[])archetypeDescription.details().keys().internal_native_array())
            {
                if (obj != null)
                {
                    string key = obj.ToString();


                    // Unlike the author lookup, this lookup passes the original key object
                    // unchanged. Each value is wrapped in a DescriptionItem. A repeated key would
                    // make Dictionary.Add throw.
                    _details.Add(key, new DescriptionItem((RESOURCE_DESCRIPTION_ITEM)((TABLE_REFERENCE_REFERENCE)archetypeDescription.details()).item(obj)));
                }
            }
        }


    }
}
