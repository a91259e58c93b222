namespace MinoTia.ClinicalNotes.Utilities
{
	using System;
	using System.Collections.Generic;
	using System.Reflection;
	using System.Xml.Serialization;
	using System.Runtime.Serialization;

	public class XmlMemberManager
	{
		/// <summary>
		/// Static cache shared across threads; every use locks it.
		/// </summary>
		static Dictionary<Type, Dictionary<string, XmlMemberInfo>> _xmlTypeMembers =
			new Dictionary<Type, Dictionary<string, XmlMemberInfo>>();

		public static void ClearDictionary()
		{
			lock (_xmlTypeMembers)
			{
				_xmlTypeMembers.Clear();
			}
		}

		/// <summary>
		/// Gets and Caches XmlMemberInfo
		/// </summary>
		/// <param name="type"></param>
		/// <param name="memberName"></param>
		/// <returns></returns>
		public static XmlMemberInfo GetXmlMemberInfo(Type type, string memberName)
		{
			lock (_xmlTypeMembers)
			{
				// Get the Dictionary of MemberName/XmlMemberInfo Pairs
				if (!_xmlTypeMembers.ContainsKey(type))
				{
					ParseType(type);
				}
				Dictionary<string, XmlMemberInfo> d = _xmlTypeMembers[type];


				// A member found neither by attribute nor by reflection is not cached, so every later
				// miss searches again.
				if (!d.ContainsKey(memberName))
				{ // we have not cached this member's info, let us try to get it
					ParseForTypeMemberInfo(type, memberName);
					if (!d.ContainsKey(memberName))
					{ // we were unable to get the info
						return null;
					}
				}
				return d[memberName];
			}
		}

		public XmlMemberManager()
		{
		}

		private static void ParseType(Type type)
		{
			Dictionary<string, XmlMemberInfo> d = new Dictionary<string, XmlMemberInfo>();

			MemberInfo[] memberInfos = type.GetMembers();

			foreach (MemberInfo mi in memberInfos)
			{ // Loop through and store our Serializable members
				object[] attributes = mi.GetCustomAttributes(false);
				string name = null;
				// A DataMember name stops the scan; otherwise a later XmlElement or XmlAttribute
				// name overrides an earlier one.
				foreach (object attribute in attributes)
				{
					if (attribute is DataMemberAttribute)
					{ // the Data Contract attribute
						name = (attribute as DataMemberAttribute).Name;
						break; // Precedence to the Data Contract Attribute
					}
					else if (attribute is XmlTextAttribute)
					{ // an XmlText attribute
						name = "xmlText";
					}
					if (attribute is XmlElementAttribute)
					{ // an XmlElement attribute
						name = (attribute as XmlElementAttribute).ElementName;
					}
					if (attribute is XmlAttributeAttribute)
					{ // an XmlAttribute attribute
						name = (attribute as XmlAttributeAttribute).AttributeName;
					}
				}
				if (name == string.Empty)
				{ // an XmlElement or XmlAttribute without a name is named after the member
					name = mi.Name;
				}
				if (name != null)
				{ // we actually have a name (sort of useless here)
				  // We will need to make sure that any casing of the Attribute Name (perhaps a property name) will be reachable w/reflection
					XmlMemberInfo xmlMemberInfo = new XmlMemberInfo(type, name, mi);

					// Throws if two members map to the same serialized name.
					d.Add(name, xmlMemberInfo);
				}
			}
			_xmlTypeMembers.Add(type, d);



		}

		private static void ParseForTypeMemberInfo(Type type, string memberName)
		{

			if (string.IsNullOrEmpty(memberName)) return;

			XmlMemberInfo xmlMemberInfo = GetMemberInfo(type, memberName);
			// Retries with an upper-case first letter, so "code" can find a property named Code;
			// the entry is cached under the name asked for.
			if (xmlMemberInfo == null && IsLowerFirst(memberName))
			{ //Lets try looking it up with an UpperFirst name
				xmlMemberInfo = GetMemberInfo(type, ToUpperFirst(memberName));
			}
			if (xmlMemberInfo != null)
			{
				_xmlTypeMembers[type].Add(memberName, xmlMemberInfo);
			}
		}





		/// <summary>
		/// Gets the XmlMemberInfo for the given type and member
		/// </summary>
		/// <param name="type">The Type</param>
		/// <param name="memberName">The name of the Member</param>
		/// <returns></returns>
		private static XmlMemberInfo GetMemberInfo(Type type, string memberName)
		{
			if (string.IsNullOrEmpty(memberName)) return null;

			// Properties are tried before fields; only public instance members are found.
			PropertyInfo pi = type.GetProperty(memberName);
			if (pi != null)
			{
				return new XmlMemberInfo(type, memberName, pi);
			}
			FieldInfo fi = type.GetField(memberName);
			if (fi != null)
			{
				return new XmlMemberInfo(type, memberName, fi);
			}
			return null;

		}

		/// <summary>
		/// Returns true is the first chracter of the memberName is lowercase
		/// </summary>
		/// <param name="memberName"></param>
		/// <returns></returns>
		private static bool IsLowerFirst(string memberName)
		{
			if (string.IsNullOrEmpty(memberName)) return false;
			// Characters without case, such as digits, count as lower.
			return memberName.Substring(0, 1) == memberName.Substring(0, 1).ToLower();

		}

		/// <summary>
		/// Converts the first character of the memberName to upper case
		/// </summary>
		/// <param name="memberName"></param>
		/// <returns></returns>
		private static string ToUpperFirst(string memberName)
		{
			if (string.IsNullOrEmpty(memberName)) return memberName;
			return memberName.Substring(0, 1).ToUpper() + memberName.Substring(1);

		}
	}

}
