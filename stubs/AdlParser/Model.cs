// Stand-in for the openEHR ADL parser: the archetype object model that a parse builds.
using EiffelSoftware.Library.Base.kernel;
using EiffelSoftware.Library.Base.structures.list;
using EiffelSoftware.Library.Base.structures.table;
using openehr.common_libs.basic;
using openehr.openehr.am.archetype.constraint_model;
using openehr.openehr.am.archetype.constraint_model.primitive;
using openehr.openehr.am.archetype.ontology;
using openehr.openehr.rm.common.resource;
using openehr.openehr.rm.data_types.text;
using openehr.openehr.rm.data_types.uri;
using openehr.openehr.rm.support.identification;

namespace openehr.common_libs.basic
{
    /// <summary>
    /// A range; an unbounded side is neither included nor holds a bound (the default of T).
    /// </summary>
    public class INTERVAL<T>
    {
        internal T Lower, Upper;
        internal bool LowerIncluded, UpperIncluded, LowerUnbounded, UpperUnbounded;

        public T lower() { return Lower; }
        public T upper() { return Upper; }
        public bool lower_included() { return LowerIncluded; }
        public bool upper_included() { return UpperIncluded; }
        public bool lower_unbounded() { return LowerUnbounded; }
        public bool upper_unbounded() { return UpperUnbounded; }
    }

    public class INTERVAL_INTEGER_32 : INTERVAL<int>
    {
    }
}

namespace openehr.openehr.rm.support.identification
{
    public class OBJECT_ID : ANY
    {
        private readonly STRING_8 _value;

        internal OBJECT_ID(string value)
        {
            _value = Create.STRING_8.make_from_cil(value);
        }

        public STRING_8 value() { return _value; }
        public STRING_8 as_string() { return _value; }
    }

    public class ARCHETYPE_ID : OBJECT_ID
    {
        internal ARCHETYPE_ID(string value) : base(value) { }
    }

    public class TERMINOLOGY_ID : OBJECT_ID
    {
        internal TERMINOLOGY_ID(string value) : base(value) { }
    }
}

namespace openehr.openehr.rm.data_types.text
{
    /// <summary>
    /// A term written [terminology::code]; out() gives it back as terminology::code.
    /// </summary>
    public class CODE_PHRASE : ANY
    {
        private readonly string _terminologyId;
        private readonly STRING_8 _codeString;

        internal CODE_PHRASE(string terminologyId, string codeString)
        {
            _terminologyId = terminologyId;
            _codeString = Create.STRING_8.make_from_cil(codeString);
        }

        public STRING_8 code_string() { return _codeString; }

        public override STRING_8 @out()
        {
            return Create.STRING_8.make_from_cil(_terminologyId + "::" + _codeString);
        }
    }
}

namespace openehr.openehr.rm.data_types.uri
{
    public class DV_URI : ANY
    {
        private readonly STRING_8 _value;

        internal DV_URI(string value)
        {
            _value = Create.STRING_8.make_from_cil(value);
        }

        public STRING_8 as_string() { return _value; }
        public override STRING_8 @out() { return _value; }
    }
}

namespace openehr.openehr.rm.common.resource
{
    /// <summary>
    /// The description section, read from its dADL attributes.
    /// </summary>
    public class RESOURCE_DESCRIPTION
    {
        private readonly HASH_TABLE_REFERENCE_REFERENCE _source;
        private readonly HASH_TABLE_REFERENCE_REFERENCE _details = new HASH_TABLE_REFERENCE_REFERENCE();

        internal RESOURCE_DESCRIPTION(HASH_TABLE_REFERENCE_REFERENCE source)
        {
            _source = source;
            foreach (object language in ((HASH_TABLE_REFERENCE_REFERENCE)source.item("details")).keys().internal_native_array())
            {
                _details.put(new RESOURCE_DESCRIPTION_ITEM((HASH_TABLE_REFERENCE_REFERENCE)((HASH_TABLE_REFERENCE_REFERENCE)source.item("details")).item(language)), language);
            }
        }

        public HASH_TABLE_REFERENCE_REFERENCE original_author() { return (HASH_TABLE_REFERENCE_REFERENCE)_source.item("original_author"); }
        public ARRAYED_LIST_REFERENCE other_contributors() { return AdlValues.AsList(_source.item("other_contributors")); }
        public STRING_8 lifecycle_state() { return (STRING_8)_source.item("lifecycle_state"); }
        public HASH_TABLE_REFERENCE_REFERENCE details() { return _details; }

        /// <summary>
        /// Written either as a string or as a bare URI.
        /// </summary>
        public DV_URI resource_package_uri()
        {
            object uri = _source.item("resource_package_uri");
            return uri is STRING_8 ? new DV_URI(uri.ToString()) : (DV_URI)uri;
        }
    }

    public class RESOURCE_DESCRIPTION_ITEM
    {
        private readonly HASH_TABLE_REFERENCE_REFERENCE _source;

        internal RESOURCE_DESCRIPTION_ITEM(HASH_TABLE_REFERENCE_REFERENCE source)
        {
            _source = source;
        }

        public ANY language() { return (ANY)_source.item("language"); }
        public STRING_8 purpose() { return (STRING_8)_source.item("purpose"); }
        public STRING_8 use() { return (STRING_8)_source.item("use"); }
        public STRING_8 misuse() { return (STRING_8)_source.item("misuse"); }
        public STRING_8 copyright() { return (STRING_8)_source.item("copyright"); }
        public ARRAYED_LIST_REFERENCE keywords() { return AdlValues.AsList(_source.item("keywords")); }
        public HASH_TABLE_REFERENCE_REFERENCE original_resource_uri() { return (HASH_TABLE_REFERENCE_REFERENCE)_source.item("original_resource_uri"); }
        public HASH_TABLE_REFERENCE_REFERENCE other_details() { return (HASH_TABLE_REFERENCE_REFERENCE)_source.item("other_details"); }
    }

    internal static class AdlValues
    {
        /// <summary>
        /// dADL writes a one-item list as a plain value; a list member gets it back as a list.
        /// </summary>
        internal static ARRAYED_LIST_REFERENCE AsList(object value)
        {
            if (value == null || value is ARRAYED_LIST_REFERENCE)
            {
                return (ARRAYED_LIST_REFERENCE)value;
            }
            ARRAYED_LIST_REFERENCE list = new ARRAYED_LIST_REFERENCE();
            list.extend(value);
            return list;
        }
    }
}

namespace openehr.openehr.am.archetype
{
    public class ARCHETYPE
    {
        private readonly ARCHETYPE_ID _id;
        private readonly CODE_PHRASE _originalLanguage;
        private readonly RESOURCE_DESCRIPTION _description;
        private readonly C_COMPLEX_OBJECT _definition;
        private readonly ARCHETYPE_ONTOLOGY _ontology;

        internal ARCHETYPE(string id, CODE_PHRASE originalLanguage, RESOURCE_DESCRIPTION description, C_COMPLEX_OBJECT definition, ARCHETYPE_ONTOLOGY ontology)
        {
            _id = new ARCHETYPE_ID(id);
            _originalLanguage = originalLanguage;
            _description = description;
            _definition = definition;
            _ontology = ontology;
        }

        public ARCHETYPE_ID archetype_id() { return _id; }
        public CODE_PHRASE original_language() { return _originalLanguage; }
        public RESOURCE_DESCRIPTION description() { return _description; }
        public C_COMPLEX_OBJECT definition() { return _definition; }
        public ARCHETYPE_ONTOLOGY ontology() { return _ontology; }
    }
}

namespace openehr.openehr.am.archetype.ontology
{
    public class ARCHETYPE_TERM
    {
        private readonly STRING_8 _text, _description;

        internal ARCHETYPE_TERM(STRING_8 text, STRING_8 description)
        {
            _text = text;
            _description = description;
        }

        public STRING_8 text() { return _text; }
        public STRING_8 description() { return _description; }
    }

    /// <summary>
    /// The ontology section. Constraint definitions are keyed by language, then by code;
    /// constraint bindings by terminology, then by code, their values code phrases or URIs.
    /// </summary>
    public class ARCHETYPE_ONTOLOGY
    {
        private readonly HASH_TABLE_REFERENCE_REFERENCE _constraintDefinitions = new HASH_TABLE_REFERENCE_REFERENCE();
        private readonly HASH_TABLE_REFERENCE_REFERENCE _constraintBindings = new HASH_TABLE_REFERENCE_REFERENCE();

        internal ARCHETYPE_ONTOLOGY(HASH_TABLE_REFERENCE_REFERENCE source)
        {
            foreach (object language in Keys(source.item("constraint_definitions")))
            {
                HASH_TABLE_REFERENCE_REFERENCE terms = new HASH_TABLE_REFERENCE_REFERENCE();
                HASH_TABLE_REFERENCE_REFERENCE items = Items(source.item("constraint_definitions"), language);
                foreach (object code in Keys(items))
                {
                    HASH_TABLE_REFERENCE_REFERENCE term = (HASH_TABLE_REFERENCE_REFERENCE)items.item(code);
                    terms.put(new ARCHETYPE_TERM((STRING_8)term.item("text"), (STRING_8)term.item("description")), code);
                }
                _constraintDefinitions.put(terms, language);
            }
            foreach (object terminology in Keys(source.item("constraint_binding")))
            {
                _constraintBindings.put(Items(source.item("constraint_binding"), terminology), terminology);
            }
        }

        public HASH_TABLE_REFERENCE_REFERENCE constraint_definitions() { return _constraintDefinitions; }
        public HASH_TABLE_REFERENCE_REFERENCE constraint_bindings() { return _constraintBindings; }

        private static object[] Keys(object table)
        {
            return table == null ? new object[0] : ((HASH_TABLE_REFERENCE_REFERENCE)table).keys().internal_native_array();
        }

        private static HASH_TABLE_REFERENCE_REFERENCE Items(object table, object key)
        {
            return (HASH_TABLE_REFERENCE_REFERENCE)((HASH_TABLE_REFERENCE_REFERENCE)((HASH_TABLE_REFERENCE_REFERENCE)table).item(key)).item("items");
        }
    }
}

namespace openehr.openehr.am.archetype.constraint_model
{
    public abstract class C_OBJECT
    {
        private readonly STRING_8 _rmTypeName;
        private readonly INTERVAL_INTEGER_32 _occurrences;

        internal C_OBJECT(string rmTypeName, INTERVAL_INTEGER_32 occurrences)
        {
            _rmTypeName = Create.STRING_8.make_from_cil(rmTypeName);
            _occurrences = occurrences;
        }

        public STRING_8 rm_type_name() { return _rmTypeName; }
        public INTERVAL_INTEGER_32 occurrences() { return _occurrences; }
    }

    public class C_COMPLEX_OBJECT : C_OBJECT
    {
        private readonly ARRAYED_LIST_REFERENCE _attributes = new ARRAYED_LIST_REFERENCE();

        internal C_COMPLEX_OBJECT(string rmTypeName, INTERVAL_INTEGER_32 occurrences) : base(rmTypeName, occurrences) { }

        public ARRAYED_LIST_REFERENCE attributes() { return _attributes; }
    }

    public class C_PRIMITIVE_OBJECT : C_OBJECT
    {
        private readonly C_PRIMITIVE _item;

        internal C_PRIMITIVE_OBJECT(C_PRIMITIVE item, INTERVAL_INTEGER_32 occurrences) : base(item.GetType().Name.Substring(2), occurrences)
        {
            _item = item;
        }

        public C_PRIMITIVE item() { return _item; }
    }

    /// <summary>
    /// A reference [acNNNN] to a constraint of the ontology.
    /// </summary>
    public class CONSTRAINT_REF : C_OBJECT
    {
        private readonly STRING_8 _target;

        internal CONSTRAINT_REF(string target, INTERVAL_INTEGER_32 occurrences) : base("CODE_PHRASE", occurrences)
        {
            _target = Create.STRING_8.make_from_cil(target);
        }

        public STRING_8 target() { return _target; }
    }

    public class C_ATTRIBUTE
    {
        private readonly STRING_8 _rmAttributeName;
        private readonly INTERVAL_INTEGER_32 _existence;
        private readonly CARDINALITY _cardinality;
        private readonly ARRAYED_LIST_REFERENCE _children = new ARRAYED_LIST_REFERENCE();

        internal C_ATTRIBUTE(string rmAttributeName, INTERVAL_INTEGER_32 existence, CARDINALITY cardinality)
        {
            _rmAttributeName = Create.STRING_8.make_from_cil(rmAttributeName);
            _existence = existence;
            _cardinality = cardinality;
        }

        public STRING_8 rm_attribute_name() { return _rmAttributeName; }
        public INTERVAL_INTEGER_32 existence() { return _existence; }
        /// <summary>Null for a single-valued attribute.</summary>
        public CARDINALITY cardinality() { return _cardinality; }
        public ARRAYED_LIST_REFERENCE children() { return _children; }
    }

    public class CARDINALITY
    {
        private readonly INTERVAL_INTEGER_32 _interval;
        private readonly bool _isOrdered, _isUnique;

        internal CARDINALITY(INTERVAL_INTEGER_32 interval, bool isOrdered, bool isUnique)
        {
            _interval = interval;
            _isOrdered = isOrdered;
            _isUnique = isUnique;
        }

        public INTERVAL_INTEGER_32 interval() { return _interval; }
        public bool is_ordered() { return _isOrdered; }
        public bool is_unique() { return _isUnique; }
        /// <summary>Neither ordered nor unique.</summary>
        public bool is_bag() { return !_isOrdered && !_isUnique; }
    }
}

namespace openehr.openehr.am.archetype.constraint_model.primitive
{
    /// <summary>
    /// A primitive constraint: a range, or a list of the values it allows.
    /// </summary>
    public abstract class C_PRIMITIVE
    {
    }

    public class C_INTEGER : C_PRIMITIVE
    {
        internal INTERVAL<int> Interval;
        internal ARRAYED_LIST_REFERENCE List;

        /// <summary>Null where the constraint is a list of values.</summary>
        public INTERVAL<int> interval() { return Interval; }
        public ARRAYED_LIST_REFERENCE list() { return List; }
    }

    public class C_REAL : C_PRIMITIVE
    {
        internal INTERVAL<double> Interval;
        internal ARRAYED_LIST_REFERENCE List;

        public INTERVAL<double> interval() { return Interval; }
        public ARRAYED_LIST_REFERENCE list() { return List; }
    }

    /// <summary>
    /// A date range; each bound an ISO 8601 date, partial ones included.
    /// </summary>
    public class C_DATE : C_PRIMITIVE
    {
        internal INTERVAL<STRING_8> Interval;

        public INTERVAL<STRING_8> interval() { return Interval; }
    }

    public class C_STRING : C_PRIMITIVE
    {
        internal ARRAYED_LIST_REFERENCE Strings;

        public ARRAYED_LIST_REFERENCE strings() { return Strings; }
    }

    public class C_BOOLEAN : C_PRIMITIVE
    {
        internal bool TrueValid;

        public bool true_valid() { return TrueValid; }
    }
}

namespace openehr.openehr.am.openehr_profile.data_types.text
{
    /// <summary>
    /// A constraint [TERMINOLOGY::code1, code2] on a coded term.
    /// </summary>
    public class C_CODE_PHRASE : C_OBJECT
    {
        private readonly TERMINOLOGY_ID _terminologyId;
        private readonly ARRAYED_LIST_REFERENCE _codeList = new ARRAYED_LIST_REFERENCE();

        internal C_CODE_PHRASE(string terminologyId, string[] codes, INTERVAL_INTEGER_32 occurrences) : base("CODE_PHRASE", occurrences)
        {
            _terminologyId = new TERMINOLOGY_ID(terminologyId);
            foreach (string code in codes)
            {
                _codeList.extend(Create.STRING_8.make_from_cil(code));
            }
        }

        public TERMINOLOGY_ID terminology_id() { return _terminologyId; }
        public ARRAYED_LIST_REFERENCE code_list() { return _codeList; }
    }
}
