/*
 * Turns a parsed ADL archetype into a tree of HL7 CDA objects and indexes that tree so callers can
 * look up constrained alternatives by attribute path. Construction parses through an
 * ADL_INTERFACE, then fills in the ontology, ID and description, and walks the definition.
 * BuildObject creates the HL7 type named by each complex object. BuildAttribute collects that
 * object's attribute children into a Match and calls BuildObject again for nested objects. During
 * the walk a stack of path segments, a per-object table of attribute Matches and a table linking
 * code keys to objects are filled. The GetVariants family reads these tables. Problems are
 * recorded in Status without stopping the build.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics;
using System.Data;
using System.Reflection;
using System.Reflection.Emit;
using System.Text;
using System.Xml.Serialization;

using openehr.adl_parser.@interface;

using ArchetypeEditor;

using ArchetypeEditor.ArchetypeEditor.ADL_Classes;

using openehr.openehr.am.archetype;
using openehr.openehr.am.archetype.constraint_model;
using openehr.openehr.am.openehr_profile.data_types.text;

using System.Globalization;
using EiffelSoftware.Library.Base.kernel;
using MinoTia.HL7.CDA;
using MinoTia.HL7.ITS;
using Archetypes.Common.Model;
using MinoTia.Archetypes.Util;
using MinoTia.Archetypes.Definitions;
using MinoTia.ClinicalNotes.Utilities;

namespace MinoTia.Archetypes.Model
{
    [Serializable]
    public class Archetype
    {
        /// <summary>
        /// Gathers the parser status together with every error and warning recorded while the
        /// object tree is built.
        /// </summary>
        private Status _status = new Status();

        public bool ParseSucceeded
        {
            get { return _parseSucceeded; }
            set { _parseSucceeded = value; }
        }

        private ADL_INTERFACE _adlInterface;
        public ADL_INTERFACE AdlInterface
        {
            get { return _adlInterface; }
            set { _adlInterface = value; }
        }

        private ArchetypeID _id;
        private OntologyManager _ontologyManager;
        private ArchetypeDescription _description;
        private object _definedObject;
        public bool SourceLoaded
        {
            get { return _sourceLoaded; }
            set { _sourceLoaded = value; }
        }

        /// <summary>
        /// Cleared only while GetAType builds the code attribute as a probe. This keeps the objects
        /// made there out of the path rewriting and out of the cardinality, attribute and link
        /// tables.
        /// </summary>
        private bool _updateEnabled = true;
        private Dictionary<object, Match> _matchList = new Dictionary<object, Match>();
        private Dictionary<object, Cardinality> _cardinalityList = new Dictionary<object, Cardinality>();
        /// <summary>
        /// Path segments of the node being built, with the innermost on top. GetCurrentPath joins
        /// them root-first.
        /// </summary>
        private Stack<string> _path = new Stack<string>();
        private bool _sourceLoaded;
        /// <summary>
        /// For each built HL7 object, its attribute Matches keyed by XML member name. The private
        /// GetVariants walks this table one path segment at a time.
        /// </summary>
        private Dictionary<object, Dictionary<string, Match>> _objectsList = new Dictionary<object, Dictionary<string, Match>>();
        /// <summary>
        /// Maps a "[codeSystem::code]" key to the first HL7 object built with that code. This is
        /// the entry point for the key-based lookups.
        /// </summary>
        private Dictionary<string, object> _links = new Dictionary<string, object>();

        private bool _parseSucceeded;

        public Status Status
        {
            get { return _status; }
            set { _status = value; }
        }

        public Dictionary<object, Cardinality> CardinalityList
        {
            get { return _cardinalityList; }
            set { _cardinalityList = value; }
        }

        public Dictionary<object, Match> MatchList
        {
            get { return _matchList; }
            set { _matchList = value; }
        }

        public object DefinedObject
        {
            get { return _definedObject; }
            set { _definedObject = value; }
        }

        public OntologyManager OntologyManager
        {
            get { return _ontologyManager; }
            set { _ontologyManager = value; }
        }

        public ArchetypeDescription Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public ArchetypeID Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public Archetype(ADL_INTERFACE iface)
        {
            _adlInterface = iface;
            InitializeArchetype(iface);
        }

        /// <summary>
        /// If the file does not load, only ParserStatus is set. ParseSucceeded and SourceLoaded
        /// stay false, and DefinedObject stays null.
        /// </summary>
        public Archetype(string fileName)
        {
            ADL_INTERFACE iface = openehr.adl_parser.@interface.Create.ADL_INTERFACE.make();
            _adlInterface = iface;

            iface.open_adl_file(EiffelSoftware.Library.Base.kernel.Create.STRING_8.make_from_cil(fileName));

            if (iface.archetype_source_loaded())
            {
                InitializeArchetype(iface);
            }
            else
            {
                _status.ParserStatus = new ParserStatus(iface.status().ToString());
            }
        }

        //Dictionary of archetype types.
        private static Dictionary<string, Type> _types = new Dictionary<string, Type>();

        /// <summary>
        /// Indexes every type in the CDA and ITS assemblies by its simple name so that rm_type_name
        /// values from the archetype can be resolved. When two types share a name, the first one
        /// seen is kept and the clash is traced.
        /// </summary>
        static Archetype()
        {
            OceanArchetypeEditor.DefaultLanguageCode = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
            OceanArchetypeEditor.SpecificLanguageCode = CultureInfo.CurrentCulture.Name;

            Assembly cdaAssembly = Assembly.GetAssembly(typeof(ClinicalDocument));
            Assembly itsAssembly = Assembly.GetAssembly(typeof(CE));

            Assembly[] assemblies = new Assembly[] { cdaAssembly, itsAssembly };
            foreach (Assembly assembly in assemblies)
            {
                foreach (Type type in assembly.GetTypes())
                {
                    if (_types.ContainsKey(type.Name))
                    {
                        Trace.WriteLine("[Archetype Initializer] Type Already Contained : " + type.FullName);
                    }
                    else
                    {
                        _types.Add(type.Name, type);
                    }
                }
            }
        }

        /// <summary>
        /// SourceLoaded is set before parsing, so it stays true even when the parse fails.
        /// </summary>
        private void InitializeArchetype(ADL_INTERFACE iface)
        {
            _sourceLoaded = true;
            iface.parse_archetype();
            if (iface.parse_succeeded())
            {
                ParseSucceeded = true;

                OntologyManager = new OntologyManager();
                ADL_Ontology adlOntology = new ADL_Ontology(ref iface, false);
                OntologyManager.Ontology = adlOntology;
                OntologyManager.PopulateAllTerms();

                ARCHETYPE archetype = iface.archetype();

                Id = new ArchetypeID(archetype.archetype_id().as_string().to_cil());
                Description = new ArchetypeDescription(archetype.description());

                // The root type name is pushed first because BuildObject pops the top segment and
                // pushes it back with the code key appended.
                _path.Push(archetype.definition().rm_type_name().to_cil());
                _definedObject = BuildObject(archetype.definition());
            }
            // ParserStatus is replaced whether or not the parse succeeded.
            _status.ParserStatus = new ParserStatus(iface.status().ToString());
        }

        /// <summary>
        /// Resolves the type by exact name first, then with its first letter lowercased. For
        /// example, a missing "Section" is retried as "section" with a warning. If neither name
        /// exists, an error is recorded and null is returned, and BuildAttribute then adds no match
        /// for that child.
        /// </summary>
        private object BuildObject(C_COMPLEX_OBJECT complexObject)
        {
            string typeName = complexObject.rm_type_name().to_cil();
            if (!_types.ContainsKey(typeName))
            {
                string oldName = typeName;
                typeName = typeName[0].ToString().ToLower() + typeName.Substring(1);
                if (!_types.ContainsKey(typeName))
                {
                    _status.AddError("There is no type \"" + typeName + "\" defined in the HL7 library.");
                    return null;
                }
                else
                {
                    _status.AddWarning("Changed type [" + oldName + "] to type [" + typeName + "]");
                }
            }

            object obj = Activator.CreateInstance(_types[typeName]);

            string element = null;
            if (_updateEnabled)
            {
                // The top path segment loses any "[...]" suffix that an earlier sibling left, and
                // takes the key when the object carries a code, e.g. "section" -> "section[2.16::X]".
                element = GetAType(complexObject, obj);
                string name = _path.Pop();
                string[] names = name.Split('[');
                _path.Push(names[0] + element);
            }

            // Eiffel lists are 1-based. Each attribute is handled on its own, so a failure on one
            // does not stop the rest.
            for (int i = 1; i <= complexObject.attributes().count(); i++)
            {
                C_ATTRIBUTE attribute = complexObject.attributes().i_th(i) as C_ATTRIBUTE;
                string xmlMemberName = attribute.rm_attribute_name().to_cil();

                // Attributes with no matching member on the HL7 type are skipped with a warning,
                // and the built object simply lacks that value.
                XmlMemberInfo xmlMemberInfo = XmlMemberManager.GetXmlMemberInfo(obj.GetType(), xmlMemberName);
                if (xmlMemberInfo == null)
                {
                    _status.AddWarning("The object [" + obj.GetType().Name + "] does not have the member [" + xmlMemberName + "]");
                    continue;
                }
                Match match = BuildAttribute(attribute, xmlMemberInfo.XmlMemberType);
                match.ContainerObject = obj;
                match.XmlMemberInfo = xmlMemberInfo;
                match.Existence = ExistenceManager.GetExistence(attribute.existence());
                
                try
                {
                    // Three cases. With no cardinality, the member is single-valued and gets the
                    // first value if there is one. With a cardinality on a list member, a fresh
                    // list is filled from the matches. With a cardinality on a non-list member, a
                    // warning is recorded and the first value is still set.
                    if (attribute.cardinality() == null)
                    {
                        if (match.FirstValue != null)
                        {
                            xmlMemberInfo.SetValue(obj, match.FirstValue);
                        }
                    }
                    else if (typeof(IList).IsAssignableFrom(xmlMemberInfo.XmlMemberType))
                    {
                        object listObject = Activator.CreateInstance(xmlMemberInfo.XmlMemberType);
                        IList list = listObject as IList;

                        foreach (MatchObject m in match.Matches)
                        {
                            // Children with a null or zero upper occurrence bound are left out of
                            // the list. For example, a child with max 0 is kept as a MatchObject
                            // in the Match but never added to the list.
                            if (m.Occurences.Max != null && m.Occurences.Max != 0)
                            {
                                list.Add(m.MObject);
                            }
                        }

                        xmlMemberInfo.SetValue(obj, listObject);
                        if (_updateEnabled)
                        {
                            // The Cardinality is keyed by the list instance itself, so it can only
                            // be found again through that same list object.
                            _cardinalityList.Add(listObject, new Cardinality(attribute.cardinality()));
                        }
                    }
                    else
                    {
                        _status.AddWarning("[" + xmlMemberInfo.DeclaringType.Name + "::" + xmlMemberInfo.Name + "] is not a list, though the cardinality is specified.");
                        xmlMemberInfo.SetValue(obj, match.FirstValue);
                    }
                    if (_updateEnabled)
                    {
                        // The attribute table is created lazily on the first attribute that
                        // reaches this point. An object whose attributes all fail or are skipped
                        // gets no entry.
                        if (!_objectsList.ContainsKey(obj))
                        {
                            Dictionary<string, Match> atts = new Dictionary<string, Match>();
                            _objectsList.Add(obj, atts);
                        }
                        Dictionary<string, Match> attributes = _objectsList[obj];

                        // The member name is pushed only long enough to compute the path. With
                        // "ClinicalDocument" on the stack and member "component", Path becomes
                        // "ClinicalDocument\component\".
                        _path.Push(xmlMemberInfo.Name);
                        match.Path = GetCurrentPath();
                        _path.Pop();
                        attributes.Add(xmlMemberInfo.Name, match);
                        
                        // Only the first object built for a given code key is linked. Later
                        // objects carrying the same key keep the earlier link.
                        if (element != null && !_links.ContainsKey(element))
                        {
                            _links.Add(element, obj);
                        }
                    }
                }
                catch (Exception e)
                {
                    // The error text includes the value's type and text, or "null". The loop then
                    // continues with the next attribute.
                    string valueString;
                    if (match.FirstValue != null)
                    {
                        valueString = match.FirstValue.GetType() + " [" + match.FirstValue + "]";
                    }
                    else
                    {
                        valueString = "null";
                    }
                    _status.AddError(e, "Can't set value " + valueString + " for property [" + xmlMemberInfo.Name + "] for object " + obj.GetType().Name + "[" + obj.ToString() + "]");
                }
            }

            return obj;
        }

        /// <summary>
        /// Sorts each child of the attribute into the Match. Code phrases become CodedTerms.
        /// Constraint references become Constraints, but only when the target resolves. Complex
        /// objects are built recursively, and primitives are converted to attributeType. An
        /// Interval result replaces Interval, so the last one wins. Any other non-null result
        /// becomes a MatchObject. The attribute name stays pushed for the whole loop so a nested
        /// BuildObject finds it on top of the stack.
        /// </summary>
        private Match BuildAttribute(C_ATTRIBUTE attribute, Type attributeType)
        {
            _path.Push(attribute.rm_attribute_name().to_cil());
            Match result = new Match();

            for (int i = 1; i <= attribute.children().count(); i++)
            {
                try
                {
                    object o = null;
                    object obj = attribute.children().i_th(i);

                    {
                        C_CODE_PHRASE codedTerm = obj as C_CODE_PHRASE;
                        if (codedTerm != null)
                        {
                            CodedTerm coded = new CodedTerm(this, codedTerm);
                            result.CodedTerms.Add(coded);
                            continue;
                        }
                    }

                    {
                        CONSTRAINT_REF constraint = obj as CONSTRAINT_REF;
                        if (constraint != null)
                        {
                            string target = constraint.target().to_cil();
                            Constraint compiledConstraint = Constraint.GetConstraint(this, target);
                            if (compiledConstraint != null)
                            {
                                compiledConstraint.Occurences = new Occurrences(constraint.occurrences());
                                result.Constraints.Add(compiledConstraint);
                            }

                            continue;
                        }
                    }

                    {
                        C_COMPLEX_OBJECT complexObject = obj as C_COMPLEX_OBJECT;
                        if (complexObject != null)
                        {
                            o = BuildObject(complexObject);
                        }
                    }

                    {
                        C_PRIMITIVE_OBJECT primitiveObject = obj as C_PRIMITIVE_OBJECT;
                        if (primitiveObject != null)
                        {
                            o = PrimitiveTypesManager.Convert(primitiveObject.item(), attributeType);
                        }
                    }

                    if (o is Interval)
                    {
                        result.Interval = o as Interval;
                        continue;
                    }

                    if (o != null)
                    {
                        MatchObject matchObj = new MatchObject();
                        matchObj.MObject = o;
                        {
                            // Occurrences are copied only for complex children. Primitive results
                            // keep whatever Occurences a new MatchObject starts with.
                            C_OBJECT constraint = obj as C_COMPLEX_OBJECT;
                            if (constraint != null)
                            {
                                matchObj.Occurences = new Occurrences(constraint.occurrences());
                            }
                        }
                        result.Matches.Add(matchObj);
                    }
                }
                catch (Exception e)
                {
                    // An exception on one child is recorded, and the remaining children are still
                    // processed.
                    this.Status.AddError(e, "When building attribute");
                }
            }
            _path.Pop();
            return result;
        }

        /// <summary>
        /// Creates an instance of the given type and sets its code to the first code in the list,
        /// or null when the list is empty. codeSystem and codeSystemName come from the registered
        /// terminology. An unknown terminology records an error and returns null.
        /// </summary>
        private object BuildCodedTerm(C_CODE_PHRASE codedTerm, Type type)
        {
            object result = Activator.CreateInstance(type);

            string codeCS = null;

            string codeS = null;

            if (codedTerm.code_list().count() != 0)
            {
                codeCS = codedTerm.code_list().i_th(1).ToString();
            }

            codeS = codedTerm.terminology_id().value().to_cil();

            if (Terminologies.HasTerminology(codeS) == false)
            {
                _status.AddError("There is not terminology [" + codeS + "] defined.");
                return null;
            }
            Terminology term = Terminologies.GetTerminology(codeS);
            XmlMemberInfo memberCode = XmlMemberManager.GetXmlMemberInfo(type, "code");
            XmlMemberInfo memberCodeSystem = XmlMemberManager.GetXmlMemberInfo(type, "codeSystem");
            XmlMemberInfo memberCodeSystemName = XmlMemberManager.GetXmlMemberInfo(type, "codeSystemName");

            memberCode.SetValue(result, codeCS);
            memberCodeSystem.SetValue(result, term.CodeSystem);
            memberCodeSystemName.SetValue(result, term.CodeSystemName);

            return result;
        }

        private Match GetMatchForObject(object obj)
        {
            if (!_matchList.ContainsKey(obj))
            {
                return null;
            }
            return _matchList[obj];
        }

        /// <summary>
        /// Stack enumeration starts at the top and each segment is prepended, so the result runs
        /// root-first with a trailing backslash. For example, "component" above "ClinicalDocument"
        /// gives "ClinicalDocument\component\".
        /// </summary>
        private string GetCurrentPath()
        {
            string result = "";
            foreach (string path in _path)
            {
                result = path + @"\" + result;
            }
            return result;
        }

        /// <summary>
        /// GetKey("A", "B") returns "[A::B]". This is the same form appended to path segments and
        /// used as the key in _links.
        /// </summary>
        private string GetKey(string codeSystem, string code)
        {
            return "[" + codeSystem + "::" + code + "]";
        }

        /// <summary>
        /// Probes the first "code" attribute, building it with updates disabled. Only its first
        /// child is examined, because every branch inside the loop returns. The code and code
        /// system come from the first built match if there is one, otherwise from the first coded
        /// term. A terminology ID is used as-is when it is registered as an ID; otherwise it is
        /// mapped to its CodeSystem. Any exception is swallowed and gives null. The finally block
        /// always restores _updateEnabled. The same code attribute is built again later by
        /// BuildObject's main loop.
        /// </summary>
        private string GetAType(C_COMPLEX_OBJECT complexObject, object hl7Object)
        {
            try
            {
                _updateEnabled = false;

                for (int i = 1; i <= complexObject.attributes().count(); i++)
                {
                    C_ATTRIBUTE attribute = complexObject.attributes().i_th(i) as C_ATTRIBUTE;
                    string name = attribute.rm_attribute_name().to_cil();
                    if (name == "code")
                    {
                        for (int j = 1; j <= attribute.children().count(); j++)
                        {
                            //Can't be a primitive type
                            object obj = attribute.children().i_th(j);

                            if (obj is C_PRIMITIVE_OBJECT)
                            {
                                return null;
                            }

                            string code = null;
                            string codeSystem = null;
                            XmlMemberInfo memberCD = XmlMemberManager.GetXmlMemberInfo(hl7Object.GetType(), name);

                            if (memberCD == null)
                            {
                                return null;
                            }

                            Match match = BuildAttribute(attribute, memberCD.XmlMemberType);

                            if (match.Matches.Count != 0)
                            {
                                XmlMemberInfo memberCode = XmlMemberManager.GetXmlMemberInfo(memberCD.XmlMemberType, "code");
                                XmlMemberInfo memberCodeSystem = XmlMemberManager.GetXmlMemberInfo(memberCD.XmlMemberType, "codeSystem");
                                codeSystem = (string)memberCodeSystem.GetValue(match.FirstMatchValue);
                                code = (string)memberCode.GetValue(match.FirstMatchValue);
                            }
                            else if (match.CodedTerms.Count != 0)
                            {
                                string terminologyID = match.FirstCodedTerm.TerminologyId;
                                if (Terminologies.HasTerminologyByID(terminologyID))
                                {
                                    codeSystem = terminologyID;
                                }
                                else if (Terminologies.HasTerminology(terminologyID))
                                {
                                    Terminology terminology = Terminologies.GetTerminology(terminologyID);
                                    codeSystem = terminology.CodeSystem;
                                }
                                else
                                {
                                    return null;
                                }
                                if (match.FirstCodedTerm.Codes.Count == 0)
                                {
                                    return null;
                                }
                                code = match.FirstCodedTerm.Codes[0];

                            }
                            // Null when no code was found, for example when the attribute produced
                            // neither matches nor coded terms.
                            return code == null ? null : GetKey(codeSystem, code);
                        }
                    }
                }
            }
            catch
            {
            }
            finally
            {
                _updateEnabled = true;
            }
            return null;
        }

        /// <summary>
        /// Builds the key from the terminology's CodeSystem, then delegates to the key-based
        /// overload.
        /// </summary>
        public Match GetVariants(Terminology terminology, string code, string path)
        {
            if (terminology == null || string.IsNullOrEmpty(code))
            {
                throw new ArgumentException("Bad Arguments -- terminology + code");
            }
            string key = GetKey(terminology.CodeSystem, code);
            return GetVariants(key, path);
        }

        /// <summary>
        /// Given a Terminology-Code pair and a path, this method searches the Archetype object for compatible HL7.NET elements.
        /// </summary>
        public Match GetVariants(string root, string path)
        {
            if (root == null || string.IsNullOrEmpty(path))
            {
                throw new ArgumentException("Bad Arguments");
            }
            try
            {
                // Either separator is accepted, so "component/section" and "component\section" are
                // equivalent. An empty segment, such as one from a leading slash, fails the first
                // lookup and gives null.
                string[] paths = path.Split('\\', '/');
                List<string> pathList = new List<string>(paths);

                // An unknown root key gives null. Exceptions during the walk are traced and also
                // turn into null.
                if (_links.ContainsKey(root))
                {
                    object o = _links[root];
                    return GetVariants(o, pathList);
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message);
            }
            return null;
        }

        public Match GetVariants(object obj, string path)
        {
            if (obj == null || string.IsNullOrEmpty(path))
            {
                throw new ArgumentException("Bad Arguments");
            }
            try
            {
                string[] paths = path.Split('\\', '/');
                List<string> pathList = new List<string>(paths);
                return GetVariants(obj, pathList);
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message);
            }
            return null;
        }

        /// <summary>
        /// Looks up the first segment in the object's attribute table, removes it from the list,
        /// and continues from that Match's FirstMatchValue. The Match for the last segment is
        /// returned. The list passed in is consumed along the way.
        /// </summary>
        private Match GetVariants(object obj, List<string> path)
        {
            if (obj == null || path == null || path.Count == 0)
            {
                return null;
            }
            // The indexer throws when obj has no attribute table, such as a value not built by
            // BuildObject. The public overloads catch that and return null.
            Dictionary<string, Match> attributes = _objectsList[obj];
            if (!attributes.ContainsKey(path[0]))
            {
                return null;
            }
            Match match = attributes[path[0]];

            path.Remove(path[0]);
            if (path.Count == 0)
            {
                return match;
            }
            return GetVariants(match.FirstMatchValue, path);
        }

        /// <summary>
        /// Walks from the document root through the structured body to its sections. The returned
        /// Match holds every section alternative.
        /// </summary>
        public Match GetSections()
        {
            return GetVariants(DefinedObject, @"component/structuredBody/component/section");
        }

        public Match GetSubSections(Terminology terminology, string code)
        {
            if (terminology == null || string.IsNullOrEmpty(code))
            {
                throw new ArgumentException("Bad Arguments - terminoloy & code");
            }
            return GetSubSections(terminology.CodeSystem, code);
        }

        public Match GetSubSections(string codeSystem, string code)
        {
            if (string.IsNullOrEmpty(codeSystem) || string.IsNullOrEmpty(code))
            {
                throw new ArgumentException("Bad Arguments - codeSystem & code");
            }
            string key = GetKey(codeSystem, code);
            // Starts from the section linked under the key and returns its nested sections.
            return GetVariants(key, @"component/section");
        }

        public Match GetEntries(string sectionCode)
        {
            // sectionCode must already be a full key such as "[A::B]". The Terminology overload
            // builds that key.
            return GetVariants(sectionCode, @"entry");
        }

        public Match GetEntries(Terminology terminology, string sectionCode)
        {
            if (terminology == null || string.IsNullOrEmpty(terminology.CodeSystem) || string.IsNullOrEmpty(sectionCode))
            {
                throw new ArgumentException("Bad Arguments - GetEntries()");
            }
            return GetEntries(GetKey(terminology.CodeSystem, sectionCode));
        }

        /// <summary>
        /// Returns the object linked under the code key, or null if no built object carried that
        /// code.
        /// </summary>
        public object GetRoot(Terminology terminology, string code)
        {
            if (terminology == null || string.IsNullOrEmpty(code))
            {
                throw new ArgumentException("Bad Arguments -- terminology + code");
            }
            string key = GetKey(terminology.CodeSystem, code);
            if(!_links.ContainsKey(key))
            {
                return null;
            }
            return _links[key];
        }

        /// <summary>
        /// Uses the same first-letter lowercasing as BuildObject's type fallback. Null or empty
        /// input is returned unchanged.
        /// </summary>
        private string ToLowerFirst(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return str;
            }
            return str[0].ToString().ToLower() + str.Substring(1);
        }
    }
}
