namespace Archetypes.Common.Model
{
	using System;
	using openehr.openehr.rm.common.resource;
	using System.Collections.Generic;
	using EiffelSoftware.Library.Base.kernel;
	using EiffelSoftware.Library.Base.structures.access;


	#region Description Item
	/// <summary>
	/// A Description Item
	/// </summary>
	[Serializable]
	public class DescriptionItem
	{
		/// <summary>
		/// Gets or sets the _details.
		/// </summary>
		/// <value>The _details.</value>
		private Dictionary<string, string> _details;

		/// <summary>
		/// Gets or sets the _language.
		/// </summary>
		/// <value>The _language.</value>
		private string _language;

		/// <summary>
		/// Gets or sets the _purpose.
		/// </summary>
		/// <value>The _purpose.</value>
		private string _purpose;

		/// <summary>
		/// Gets or sets the _use.
		/// </summary>
		/// <value>The _use.</value>
		private string _use;

		/// <summary>
		/// Gets or sets the _misuse.
		/// </summary>
		/// <value>The _misuse.</value>
		private string _misuse;

		/// <summary>
		/// Gets or sets the _copyright.
		/// </summary>
		/// <value>The _copyright.</value>
		private string _copyright;

		/// <summary>
		/// Gets or sets the _keywords.
		/// </summary>
		/// <value>The _keywords.</value>
		private List<string> _keywords;

		/// <summary>
		/// Gets or sets the _original resource uri.
		/// </summary>
		/// <value>The _original resource uri.</value>
		private Dictionary<string, string> _originalResourceUri;

		/// <summary>
		/// Gets or sets the details.
		/// </summary>
		/// <value>The details.</value>
		public Dictionary<string, string> Details
		{
			get { return _details; }
			set { _details = value; }
		}

		/// <summary>
		/// Gets or sets the language.
		/// </summary>
		/// <value>The language.</value>
		public string Language
		{
			get { return _language; }
			set { _language = value; }
		}

		/// <summary>
		/// Gets or sets the purpose.
		/// </summary>
		/// <value>The purpose.</value>
		public string Purpose
		{
			get { return _purpose; }
			set { _purpose = value; }
		}

		/// <summary>
		/// Gets or sets the use.
		/// </summary>
		/// <value>The use.</value>
		public string Use
		{
			get { return _use; }
			set { _use = value; }
		}

		/// <summary>
		/// Gets or sets the misuse.
		/// </summary>
		/// <value>The misuse.</value>
		public string Misuse
		{
			get { return _misuse; }
			set { _misuse = value; }
		}

		/// <summary>
		/// Gets or sets the copyright.
		/// </summary>
		/// <value>The copyright.</value>
		public string Copyright
		{
			get { return _copyright; }
			set { _copyright = value; }
		}

		/// <summary>
		/// Gets or sets the keywords.
		/// </summary>
		/// <value>The keywords.</value>
		public List<string> Keywords
		{
			get { return _keywords; }
			set { _keywords = value; }
		}

		/// <summary>
		/// Gets or sets the original resource uri.
		/// </summary>
		/// <value>The original resource uri.</value>
		public Dictionary<string, string> OriginalResourceUri
		{
			get { return _originalResourceUri; }
			set { _originalResourceUri = value; }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DescriptionItem"/> class.
		/// </summary>
		public DescriptionItem()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DescriptionItem"/> class.
		/// </summary>
		/// <param name="item">The item.</param>
		public DescriptionItem(RESOURCE_DESCRIPTION_ITEM item)
		{
			// Each field is copied only when the source has it, so any field may stay null;
			// callers must check before use rather than expect an empty string.
			if (item.language() != null)
			{
				// The language value is not a plain string, so it is rendered through out() before
				// conversion to a .NET string.
				this._language = ((STRING_GENERAL) ((ANY) item.language()).@out()).to_cil();
			}
			if (item.purpose() != null)
			{
				this._purpose = ((STRING_GENERAL) item.purpose()).to_cil();
			}
			if (item.use() != null)
			{
				this._use = ((STRING_GENERAL) item.use()).to_cil();
			}
			if (item.misuse() != null)
			{
				this._misuse = ((STRING_GENERAL) item.misuse()).to_cil();
			}
			if (item.copyright() != null)
			{
				this._copyright = ((STRING_GENERAL) item.copyright()).to_cil();
			}

			// Dictionaries and lists are created only when the source member exists, so Details,
			// Keywords and OriginalResourceUri are null, not empty, when absent.
			if (item.original_resource_uri() != null)
			{
				this._originalResourceUri = new Dictionary<string, string>();
				AddElements(this._originalResourceUri, item.original_resource_uri());
			}
			if (item.keywords() != null)
			{
				this._keywords = new List<string>();
				// The Eiffel list is 1-based; ToList converts it so the keywords can be enumerated
				// with foreach.
				List<object> keywords = MinoTia.Utilities.ArchetypeUtil.ToList(item.keywords());
				foreach (object keyword in keywords)
				{
					this._keywords.Add(keyword.ToString());
				}

			}
			if (item.other_details() != null)
			{
				this._details = new Dictionary<string, string>();
				AddElements(this._details, item.other_details());

			}
		}


		/// <summary>
		/// Adds the elements.
		/// </summary>
		/// <param name="dict">The dict.</param>
		/// <param name="hash">The hash.</param>
		void AddElements(Dictionary<string, string> dict,  EiffelSoftware.Library.Base.structures.table.HASH_TABLE_REFERENCE_REFERENCE hash)
		{
			// Iterates the raw key array of the hash table; unused slots in that array can be
			// null, which is why null keys are skipped.
			foreach (object obj in (object[])hash.keys().internal_native_array())
			{
				if (obj == null)  continue;
				string keyName = obj.ToString();
				// Values that are not ANY are dropped silently, and a repeated key overwrites the
				// earlier entry instead of throwing.
				ANY any = ((TABLE_REFERENCE_REFERENCE)hash).item(obj) as ANY;
				if (any != null)
				{
					dict[keyName] = ((STRING_GENERAL)any.@out()).to_cil();
				}
			}
		}
	}
	#endregion
}
