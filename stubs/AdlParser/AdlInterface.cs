// Stand-in for the openEHR ADL parser: its interface, which loads an .adl file and parses it.
using System;
using System.Collections.Generic;
using System.IO;
using EiffelSoftware.Library.Base.kernel;
using openehr.adl_parser.syntax;
using openehr.openehr.am.archetype;

namespace openehr.adl_parser.@interface
{
    /// <summary>
    /// status() holds a line per message, each starting with ERROR, WARNING or INFO and ": ".
    /// </summary>
    public class ADL_INTERFACE
    {
        private string _source;
        private ARCHETYPE _archetype;
        private readonly List<string> _status = new List<string>();

        internal ADL_INTERFACE()
        {
        }

        public void open_adl_file(STRING_8 fileName)
        {
            _source = null;
            _archetype = null;
            _status.Clear();
            try
            {
                _source = File.ReadAllText(fileName.to_cil());
            }
            catch (Exception e)
            {
                _status.Add("ERROR: could not read file " + fileName + ": " + e.Message);
            }
        }

        public bool archetype_source_loaded()
        {
            return _source != null;
        }

        public void parse_archetype()
        {
            _archetype = null;
            if (_source == null)
            {
                _status.Add("ERROR: no archetype source is loaded");
                return;
            }
            try
            {
                // The openEHR parser reads the whole of ADL 1.4. This stub reads only part of it,
                // so some archetypes that parse there end here with an ERROR line and no
                // archetype.
                _archetype = new AdlReader(_source).ReadArchetype();
                _status.Add("INFO: parsed archetype " + _archetype.archetype_id().value());
            }
            catch (AdlSyntaxError e)
            {
                _status.Add("ERROR: " + e.Message);
            }
        }

        public bool parse_succeeded()
        {
            return _archetype != null;
        }

        public ARCHETYPE archetype()
        {
            return _archetype;
        }

        public STRING_8 status()
        {
            return EiffelSoftware.Library.Base.kernel.Create.STRING_8.make_from_cil(string.Join("\n", _status));
        }
    }

    public static class Create
    {
        public static class ADL_INTERFACE
        {
            public static global::openehr.adl_parser.@interface.ADL_INTERFACE make()
            {
                return new global::openehr.adl_parser.@interface.ADL_INTERFACE();
            }
        }
    }
}
