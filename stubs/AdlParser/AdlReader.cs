// Stand-in for the openEHR ADL parser: reads ADL 1.4 text, its dADL sections (language,
// description, ontology) and its cADL definition, into the archetype object model.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using EiffelSoftware.Library.Base.kernel;
using EiffelSoftware.Library.Base.structures.list;
using EiffelSoftware.Library.Base.structures.table;
using openehr.common_libs.basic;
using openehr.openehr.am.archetype;
using openehr.openehr.am.archetype.constraint_model;
using openehr.openehr.am.archetype.constraint_model.primitive;
using openehr.openehr.am.archetype.ontology;
using openehr.openehr.am.openehr_profile.data_types.text;
using openehr.openehr.rm.common.resource;
using openehr.openehr.rm.data_types.text;
using openehr.openehr.rm.data_types.uri;

namespace openehr.adl_parser.syntax
{
    internal class AdlSyntaxError : Exception
    {
        internal AdlSyntaxError(int line, string expected)
            : base("syntax error at line " + line + ": expected " + expected)
        {
        }
    }

    internal class AdlReader
    {
        private static readonly Regex _date = new Regex(@"^\d{4}-\d{2}(-\d{2})?$");
        private static readonly Regex _dateRange = new Regex(@"\d{4}-\d{2}");

        private readonly string _text;
        private int _pos;

        internal AdlReader(string text)
        {
            _text = text;
        }

        internal ARCHETYPE ReadArchetype()
        {
            Keyword("archetype");
            if (Peek() == '(')
            {
                _pos++;
                ReadUntil(')');
            }
            string id = Identifier("an archetype id");
            HASH_TABLE_REFERENCE_REFERENCE language = null, description = null, ontology = null;
            C_COMPLEX_OBJECT definition = null;
            while (Peek() != '\0')
            {
                // Only these five section names are read. The specialise and invariant sections of
                // ADL 1.4, which the openEHR parser reads, end here in a syntax error.
                switch (Identifier("a section"))
                {
                    case "concept":
                        Expect("[");
                        ReadUntil(']');
                        break;
                    case "language":
                        language = ReadAttributes();
                        break;
                    case "description":
                        description = ReadAttributes();
                        break;
                    case "definition":
                        definition = ReadComplexObject();
                        break;
                    case "ontology":
                        ontology = ReadAttributes();
                        break;
                    default:
                        throw Error("a section: concept, language, description, definition or ontology");
                }
            }

            CODE_PHRASE originalLanguage = language == null ? null : language.item("original_language") as CODE_PHRASE;
            if (originalLanguage == null)
            {
                throw Error("a language section with original_language");
            }
            if (description == null || !(description.item("original_author") is HASH_TABLE_REFERENCE_REFERENCE)
                || !(description.item("lifecycle_state") is STRING_8) || !(description.item("details") is HASH_TABLE_REFERENCE_REFERENCE))
            {
                throw Error("a description with original_author, lifecycle_state and details");
            }
            if (definition == null)
            {
                throw Error("a definition section");
            }
            return new ARCHETYPE(id, originalLanguage, new RESOURCE_DESCRIPTION(description), definition,
                new ARCHETYPE_ONTOLOGY(ontology ?? new HASH_TABLE_REFERENCE_REFERENCE()));
        }

        #region dADL

        /// <summary>
        /// Reads name = &lt;value&gt; and ["key"] = &lt;value&gt; pairs, up to anything else.
        /// </summary>
        private HASH_TABLE_REFERENCE_REFERENCE ReadAttributes()
        {
            HASH_TABLE_REFERENCE_REFERENCE result = new HASH_TABLE_REFERENCE_REFERENCE();
            while (true)
            {
                int start = _pos;
                object key;
                if (Peek() == '[' && PeekNext() == '"')
                {
                    _pos++;
                    key = ReadString();
                    Expect("]");
                }
                else
                {
                    key = Create.STRING_8.make_from_cil(Word());
                    if (key.ToString().Length == 0 || Peek() != '=')
                    {
                        _pos = start;
                        return result;
                    }
                }
                Expect("=");
                Expect("<");
                result.put(ReadValue(), key);
            }
        }

        /// <summary>
        /// Reads a value up to and with its closing '&gt;': strings, code phrases, an object, or
        /// a URI written bare.
        /// </summary>
        private object ReadValue()
        {
            char c = Peek();
            object value;
            if (c == '"')
            {
                value = ReadList(ReadString);
            }
            else if (c == '[' && PeekNext() != '"')
            {
                // A bracket not followed by a quote is always read as a code phrase. dADL integer
                // keys such as [1] = <...>, which the openEHR parser accepts, therefore fail here
                // because they lack "::".
                value = ReadList(ReadCodePhrase);
            }
            else if (c == '>' || c == '[' || IsAttributeNext())
            {
                value = ReadAttributes();
            }
            else
            {
                // Every other bare value becomes a URI. dADL also has bare integers, reals,
                // booleans and dates, which the openEHR parser reads as such, but here <2> gives a
                // DV_URI holding 2.
                return new DV_URI(ReadUntil('>').Trim());
            }
            Expect(">");
            return value;
        }

        /// <summary>
        /// One item, or a list of them: "a", "b" or "a", ... (a list of one).
        /// </summary>
        private object ReadList(Func<object> readItem)
        {
            object first = readItem();
            ARRAYED_LIST_REFERENCE list = null;
            while (Peek() == ',')
            {
                _pos++;
                if (list == null)
                {
                    list = new ARRAYED_LIST_REFERENCE();
                    list.extend(first);
                }
                if (Peek() == '.')
                {
                    Expect("...");
                }
                else
                {
                    list.extend(readItem());
                }
            }
            return list ?? first;
        }

        private object ReadCodePhrase()
        {
            Expect("[");
            string text = ReadUntil(']');
            int separator = text.IndexOf("::");
            if (separator <= 0)
            {
                throw Error("a code phrase [terminology::code]");
            }
            return new CODE_PHRASE(text.Substring(0, separator).Trim(), text.Substring(separator + 2).Trim());
        }

        private bool IsAttributeNext()
        {
            int start = _pos;
            bool result = Word().Length > 0 && Peek() == '=';
            _pos = start;
            return result;
        }

        #endregion

        #region cADL

        /// <summary>
        /// Type[atNNNN] occurrences matches {a..b} matches { attributes }
        /// </summary>
        private C_COMPLEX_OBJECT ReadComplexObject()
        {
            string type = Identifier("a type name");
            if (Peek() == '[')
            {
                _pos++;
                ReadUntil(']');
            }
            C_COMPLEX_OBJECT result = new C_COMPLEX_OBJECT(type, TryKeyword("occurrences") ? ReadIntervalConstraint() : One());
            if (TryKeyword("matches"))
            {
                ReadBlock(result.attributes(), ReadAttribute);
            }
            return result;
        }

        /// <summary>
        /// name existence matches {0..1} cardinality matches {0..*; ordered; unique} matches { children }
        /// </summary>
        private C_ATTRIBUTE ReadAttribute()
        {
            string name = Identifier("an attribute name");
            INTERVAL_INTEGER_32 existence = TryKeyword("existence") ? ReadIntervalConstraint() : One();
            CARDINALITY cardinality = null;
            if (TryKeyword("cardinality"))
            {
                Keyword("matches");
                Expect("{");
                string[] parts = ReadUntil('}').Split(';');
                List<string> flags = new List<string>();
                for (int i = 1; i < parts.Length; i++)
                {
                    flags.Add(parts[i].Trim());
                    if (Array.IndexOf(new string[] { "ordered", "unordered", "unique" }, parts[i].Trim()) < 0)
                    {
                        throw Error("ordered, unordered or unique");
                    }
                }
                INTERVAL_INTEGER_32 interval = new INTERVAL_INTEGER_32();
                Fill(interval, parts[0], ParseInteger);
                cardinality = new CARDINALITY(interval, !flags.Contains("unordered"), flags.Contains("unique"));
            }
            Keyword("matches");
            C_ATTRIBUTE result = new C_ATTRIBUTE(name, existence, cardinality);
            ReadBlock(result.children(), ReadChild);
            return result;
        }

        /// <summary>
        /// { items } or { * }, which allows anything.
        /// </summary>
        private void ReadBlock(ARRAYED_LIST_REFERENCE items, Func<object> readItem)
        {
            Expect("{");
            if (Peek() == '*')
            {
                _pos++;
            }
            else
            {
                while (Peek() != '}')
                {
                    items.extend(readItem());
                }
            }
            Expect("}");
        }

        private C_OBJECT ReadChild()
        {
            if (Peek() == '[')
            {
                _pos++;
                // Only the text before ';' is kept. The assumed value in [local::at0001, at0002;
                // at0001], which the openEHR parser keeps, is dropped here.
                string text = ReadUntil(']').Split(';')[0].Trim();
                int separator = text.IndexOf("::");
                if (separator > 0)
                {
                    string[] codes = text.Substring(separator + 2).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < codes.Length; i++)
                    {
                        codes[i] = codes[i].Trim();
                    }
                    return new C_CODE_PHRASE(text.Substring(0, separator).Trim(), codes, One());
                }
                if (text.StartsWith("ac"))
                {
                    return new CONSTRAINT_REF(text, One());
                }
                throw Error("a code phrase [terminology::code] or a constraint reference [acNNNN]");
            }
            int start = _pos;
            string word = Word();
            _pos = start;
            if (word.Length > 0 && char.IsUpper(word[0]) && word != "True" && word != "False")
            {
                return ReadComplexObject();
            }
            // Any child that is not a code phrase, a constraint reference or a capitalised type
            // comes here. Archetype slots (allow_archetype) and use_node references, which the
            // openEHR parser reads, therefore fail in the integer parse.
            return new C_PRIMITIVE_OBJECT(ReadPrimitive(), One());
        }

        /// <summary>
        /// Strings {"a", "b"}, ranges {|0..100|}, {|0.0..1.5|} or {|2000-01..2026-12-31|},
        /// numbers {1, 2} or {1.5}, and booleans {True, False}.
        /// </summary>
        private C_PRIMITIVE ReadPrimitive()
        {
            // String constraints are read only as quoted lists. A cADL regular expression such as
            // /.+/ fails, because '/' does not start a word.
            if (Peek() == '"')
            {
                C_STRING result = new C_STRING();
                result.Strings = AdlValues.AsList(ReadList(ReadString));
                return result;
            }
            if (Peek() == '|')
            {
                _pos++;
                string range = ReadUntil('|');
                // Any range that contains yyyy-mm is taken as a date range. Time, date-time and
                // duration ranges, which cADL also allows, are not recognised: |PT0S..PT1H| has no
                // '.' once ".." is removed, so it falls to the integer branch and fails there.
                if (_dateRange.IsMatch(range))
                {
                    C_DATE date = new C_DATE();
                    date.Interval = new INTERVAL<STRING_8>();
                    Fill(date.Interval, range, ParseDate);
                    return date;
                }
                if (range.Replace("..", "").Contains("."))
                {
                    C_REAL real = new C_REAL();
                    real.Interval = new INTERVAL<double>();
                    Fill(real.Interval, range, ParseReal);
                    return real;
                }
                C_INTEGER integer = new C_INTEGER();
                integer.Interval = new INTERVAL<int>();
                Fill(integer.Interval, range, ParseInteger);
                return integer;
            }

            List<string> words = new List<string>();
            words.Add(Identifier("a primitive constraint"));
            while (Peek() == ',')
            {
                _pos++;
                words.Add(Identifier("a value"));
            }
            if (words[0] == "True" || words[0] == "False")
            {
                C_BOOLEAN boolean = new C_BOOLEAN();
                boolean.TrueValid = words.Remove("True");
                words.Remove("False");
                if (words.Count > 0)
                {
                    throw Error("True or False");
                }
                return boolean;
            }
            ARRAYED_LIST_REFERENCE values = new ARRAYED_LIST_REFERENCE();
            bool isReal = words.Exists(delegate (string w) { return w.Contains("."); });
            foreach (string w in words)
            {
                values.extend(isReal ? (object)ParseReal(w) : ParseInteger(w));
            }
            if (isReal)
            {
                C_REAL real = new C_REAL();
                real.List = values;
                return real;
            }
            C_INTEGER result2 = new C_INTEGER();
            result2.List = values;
            return result2;
        }

        private INTERVAL_INTEGER_32 ReadIntervalConstraint()
        {
            Keyword("matches");
            Expect("{");
            INTERVAL_INTEGER_32 result = new INTERVAL_INTEGER_32();
            Fill(result, ReadUntil('}'), ParseInteger);
            return result;
        }

        /// <summary>
        /// Occurrences and existence where they are not written: 1..1.
        /// </summary>
        private INTERVAL_INTEGER_32 One()
        {
            INTERVAL_INTEGER_32 result = new INTERVAL_INTEGER_32();
            Fill(result, "1", ParseInteger);
            return result;
        }

        /// <summary>
        /// a..b, a (as a..a), >=a, >a, &lt;=b or &lt;b; '*' for a bound leaves that side unbounded.
        /// </summary>
        private void Fill<T>(INTERVAL<T> interval, string text, Func<string, T> parse)
        {
            text = text.Trim();
            string lower = text, upper = text;
            bool lowerIncluded = true, upperIncluded = true;
            if (text.StartsWith(">"))
            {
                upper = "*";
                lowerIncluded = text.StartsWith(">=");
                lower = text.TrimStart('>', '=');
            }
            else if (text.StartsWith("<"))
            {
                lower = "*";
                upperIncluded = text.StartsWith("<=");
                upper = text.TrimStart('<', '=');
            }
            else if (text.Contains(".."))
            {
                lower = text.Substring(0, text.IndexOf(".."));
                upper = text.Substring(text.IndexOf("..") + 2);
            }
            interval.LowerUnbounded = lower.Trim() == "*";
            interval.UpperUnbounded = upper.Trim() == "*";
            interval.LowerIncluded = lowerIncluded && !interval.LowerUnbounded;
            interval.UpperIncluded = upperIncluded && !interval.UpperUnbounded;
            if (!interval.LowerUnbounded)
            {
                interval.Lower = parse(lower.Trim());
            }
            if (!interval.UpperUnbounded)
            {
                interval.Upper = parse(upper.Trim());
            }
        }

        private int ParseInteger(string text)
        {
            int result;
            if (!int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
            {
                throw Error("an integer");
            }
            return result;
        }

        private double ParseReal(string text)
        {
            double result;
            if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
            {
                throw Error("a real number");
            }
            return result;
        }

        private STRING_8 ParseDate(string text)
        {
            if (!_date.IsMatch(text))
            {
                throw Error("an ISO 8601 date");
            }
            return Create.STRING_8.make_from_cil(text);
        }

        #endregion

        #region Lexical

        /// <summary>
        /// Skips white space and -- comments, then gives the next character, or '\0' at the end.
        /// </summary>
        private char Peek()
        {
            while (_pos < _text.Length)
            {
                if (char.IsWhiteSpace(_text[_pos]))
                {
                    _pos++;
                }
                else if (string.CompareOrdinal(_text, _pos, "--", 0, 2) == 0)
                {
                    while (_pos < _text.Length && _text[_pos] != '\n')
                    {
                        _pos++;
                    }
                }
                else
                {
                    break;
                }
            }
            return _pos < _text.Length ? _text[_pos] : '\0';
        }

        private char PeekNext()
        {
            return _pos + 1 < _text.Length ? _text[_pos + 1] : '\0';
        }

        private void Expect(string symbol)
        {
            Peek();
            if (string.CompareOrdinal(_text, _pos, symbol, 0, symbol.Length) != 0)
            {
                throw Error("'" + symbol + "'");
            }
            _pos += symbol.Length;
        }

        /// <summary>
        /// Gives the text up to the character and moves past it.
        /// </summary>
        private string ReadUntil(char end)
        {
            int index = _text.IndexOf(end, _pos);
            if (index < 0)
            {
                throw Error("'" + end + "'");
            }
            string result = _text.Substring(_pos, index - _pos);
            _pos = index + 1;
            return result;
        }

        private object ReadString()
        {
            Expect("\"");
            StringBuilder result = new StringBuilder();
            while (_pos < _text.Length && _text[_pos] != '"')
            {
                if (_text[_pos] == '\\' && _pos + 1 < _text.Length)
                {
                    _pos++;
                }
                result.Append(_text[_pos++]);
            }
            Expect("\"");
            return Create.STRING_8.make_from_cil(result.ToString());
        }

        /// <summary>
        /// A name, an id, a number or a boolean: letters, digits and _ - . +
        /// </summary>
        private string Word()
        {
            Peek();
            int start = _pos;
            while (_pos < _text.Length && (char.IsLetterOrDigit(_text[_pos]) || "_-.+".IndexOf(_text[_pos]) >= 0))
            {
                _pos++;
            }
            return _text.Substring(start, _pos - start);
        }

        private string Identifier(string expected)
        {
            string result = Word();
            if (result.Length == 0)
            {
                throw Error(expected);
            }
            return result;
        }

        private bool TryKeyword(string keyword)
        {
            int start = _pos;
            if (Word() == keyword)
            {
                return true;
            }
            _pos = start;
            return false;
        }

        private void Keyword(string keyword)
        {
            if (!TryKeyword(keyword))
            {
                throw Error("'" + keyword + "'");
            }
        }

        private AdlSyntaxError Error(string expected)
        {
            Peek();
            int line = 1;
            for (int i = 0; i < _pos && i < _text.Length; i++)
            {
                if (_text[i] == '\n')
                {
                    line++;
                }
            }
            return new AdlSyntaxError(line, expected);
        }

        #endregion
    }
}
