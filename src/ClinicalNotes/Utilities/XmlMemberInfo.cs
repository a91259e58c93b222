/*
 * Wraps one reflected field or property of an HL7 type so that values can be read and written
 * through it. The member's type is captured once and decides whether SetValue parses an enum. Both
 * get and set resolve the member by its CLR name on the declaring type, whichever kind of member
 * it is.
 */
using System;
using System.Reflection;

namespace MinoTia.ClinicalNotes.Utilities
{
    [Serializable]
    public class XmlMemberInfo
    {
        private Type _declaringType;
        private string _memberName;
        private MemberInfo _memberInfo;

        private Type _xmlMemberType;

        public XmlMemberInfo()
        {
        }

        public XmlMemberInfo(Type type, string memberName, MemberInfo memberInfo)
            : this()
        {
            _declaringType = type;
            _memberName = memberName;
            _memberInfo = memberInfo;
            // Any member that is neither a field nor a property leaves XmlMemberType null until it
            // is set through the property.
            if (memberInfo.MemberType == MemberTypes.Field)
            {
                _xmlMemberType = ((FieldInfo)memberInfo).FieldType;
            }
            else if (memberInfo.MemberType == MemberTypes.Property)
            {
                _xmlMemberType = ((PropertyInfo)memberInfo).PropertyType;
            }
        }

        public Type DeclaringType
        {
            get { return _declaringType; }
        }

        public string Name
        {
            get { return _memberName; }
        }

        public MemberInfo MemberInfo
        {
            get { return _memberInfo; }
        }

        public Type XmlMemberType
        {
            get { return _xmlMemberType; }
            set { _xmlMemberType = value; }
        }

        public void SetValue(object target, object value)
        {
            object val = value;
            // For enum members, the value's ToString is parsed as an enum name. A name the enum
            // does not define makes Enum.Parse throw.
            if (_xmlMemberType.IsEnum == true)
            {
                val = Enum.Parse(_xmlMemberType, value.ToString());
            }
            // Passing both SetField and SetProperty lets one call work for either member kind. The
            // lookup uses the member's CLR name, not the XML name.
            _declaringType.InvokeMember(_memberInfo.Name, BindingFlags.SetField | BindingFlags.SetProperty, null, target, new object[] { val });
        }

        public object GetValue(object target)
        {
            return _declaringType.InvokeMember(_memberInfo.Name, BindingFlags.GetField | BindingFlags.GetProperty, null, target, new object[0]);
        }
    }
}
