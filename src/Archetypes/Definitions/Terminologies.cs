namespace MinoTia.Archetypes.Definitions
{
	using System.Collections.Generic;


	#region Terminologies
	public class Terminologies
	{
		static Dictionary<string, Terminology> _terminologies;
		/// <summary>
		/// Keys are code system names; lookups are case-sensitive.
		/// </summary>
		static Terminologies()
		{
			_terminologies = new Dictionary<string, Terminology>();
			SNOMED_CT = new Terminology("2.16.840.1.113883.6.96", "SNOMED_CT");
			LOINC = new Terminology("2.16.840.1.113883.6.1", "LOINC");
            RouteOfAdministration = new Terminology("2.16.840.1.113883.5.112", "RouteOfAdministration");
            // UCUM is created but not added to the dictionary, so name and ID lookups never find
            // it.
            UCUM = new Terminology("2.16.840.1.113883.6.8", "UCUM");

			_terminologies.Add(SNOMED_CT.CodeSystemName, SNOMED_CT);
			_terminologies.Add(LOINC.CodeSystemName, LOINC);
			_terminologies.Add(RouteOfAdministration.CodeSystemName, RouteOfAdministration);
		}

		/// <summary>
		/// Behind determines whether the specified name has terminology.
		/// </summary>
		/// <param name="codeSystemName">The name.</param>
		/// <returns>
		/// 	<c>true</c> if the specified name has terminology; otherwise, <c>false</c>.
		/// </returns>
		public static bool HasTerminology(string codeSystemName)
		{
			return _terminologies.ContainsKey(codeSystemName);
		}


		/// <summary>
		/// Determines whether [has terminology by ID] [the specified code system].
		/// </summary>
		/// <param name="codeSystem">The code system.</param>
		/// <returns>
		/// 	<c>true</c> if [has terminology by ID] [the specified code system]; otherwise, <c>false</c>.
		/// </returns>
		public static bool HasTerminologyByID(string codeSystem)
		{
			foreach (KeyValuePair<string, Terminology> kv in _terminologies)
			{
				if (kv.Value.CodeSystem == codeSystem)
				{
					return true;
				}
			}
			return false;
		}


		/// <summary>
		/// Behinds the specified codeSystemName.
		/// </summary>
		/// <param name="codeSystemName">Name of the code system.</param>
		/// <returns></returns>
		public static Terminology GetTerminology(string codeSystemName)
		{
			// Throws KeyNotFoundException for an unknown name; call HasTerminology first.
			return _terminologies[codeSystemName];
		}


		/// <summary>
		/// Gets the terminology by ID.
		/// </summary>
		/// <param name="codeSystem">The code system.</param>
		/// <returns></returns>
		public static Terminology GetTerminologyByID(string codeSystem)
		{
			// Linear search by code system ID; returns the first match or null.
			foreach (KeyValuePair<string, Terminology> kv in _terminologies)
			{
				if (kv.Value.CodeSystem == codeSystem)
				{
					return kv.Value;
				}
			}
			return null;
		}


	    /// <summary>
		/// The Snomed CT Terminology
		/// </summary>
		public static readonly Terminology SNOMED_CT;
		/// <summary>
		/// The LOINC Terminology
		/// </summary>
		public static readonly Terminology LOINC;
		/// <summary>
		/// The Route of Administration Terminology
		/// </summary>
		public static readonly Terminology RouteOfAdministration;
        /// <summary>
        /// The UCUM Terminology
        /// </summary>
        public static readonly Terminology UCUM;

	}
	#endregion

	/// <summary>
	/// Terminology Encapsulates a Terminology and has the CodeSystemName and the CodeSystem
	/// </summary>
	#region Terminology

	public class Terminology
	{
		/// <summary>
		/// Gets or sets the code system.
		/// </summary>
		/// <value>The code system.</value>
		public string CodeSystem { get; set; }

		/// <summary>
		/// Gets or sets the name of the code system.
		/// </summary>
		/// <value>The name of the code system.</value>
		public string CodeSystemName { get; set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="Terminology"/> class.
		/// </summary>
		public Terminology()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Terminology"/> class.
		/// </summary>
		/// <param name="codeSystem">The code system.</param>
		/// <param name="codeSystemName">Name of the code system.</param>
		public Terminology(string codeSystem, string codeSystemName) : this()
		{
			CodeSystem = codeSystem;
			CodeSystemName = codeSystemName;
		}
	}
	#endregion
}
