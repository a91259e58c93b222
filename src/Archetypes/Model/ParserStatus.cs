/*
 * Sorts a newline-separated parser status text into error, warning, info and miscellaneous lists
 * by the keyword each line starts with, and reports the list sizes as a short summary.
 */
using System;
using System.Collections.Generic;

namespace MinoTia.Archetypes.Model
{
    [Serializable]
    public class ParserStatus
    {
        private List<ErrorMessage> _messages = new List<ErrorMessage>();
        private List<Warning> _warnings = new List<Warning>();
        private List<Error> _errors = new List<Error>();
        private List<Info> _infos = new List<Info>();

        public List<ErrorMessage> Messages
        {
            get
            {
                return _messages;
            }
            set
            {
                _messages = value;
            }
        }

        public List<Warning> Warnings
        {
            get
            {
                return _warnings;
            }
            set
            {
                _warnings = value;
            }
        }

        public List<Error> Errors
        {
            get
            {
                return _errors;
            }
            set
            {
                _errors = value;
            }
        }

        public List<Info> Infos
        {
            get
            {
                return _infos;
            }
            set
            {
                _infos = value;
            }
        }

        public ParserStatus()
        {
        }

        public ParserStatus(string ifaceStatus)
            : this()
        {
            // Empty lines, including those from consecutive newlines, are dropped; a null argument
            // throws on the Split call.
            string[] states = ifaceStatus.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string state in states)
            {
                // Each match strips the keyword plus one following separator character, so "ERROR
                // bad node" becomes "bad node". A line that is exactly the keyword throws, because
                // the start index passes the end of the string.
                if (state.StartsWith("ERROR"))
                {
                    _errors.Add(new Error(state.Substring("ERROR".Length + 1)));
                }
                else if (state.StartsWith("INFO"))
                {
                    _infos.Add(new Info(state.Substring("INFO".Length + 1)));
                }
                else if (state.StartsWith("WARNING"))
                {
                    _warnings.Add(new Warning(state.Substring("WARNING".Length + 1)));
                }
                else
                {
                    // Lines that start with no known keyword are kept whole as base ErrorMessage
                    // entries.
                    _messages.Add(new ErrorMessage(state));
                }
            }
        }

        public override string ToString()
        {
            // The counts are joined with a newline and a space, for example "Errors : 2\n Warnings
            // : 0\n Info : 1\n Misc : 0".
            string err = "Errors : " + _errors.Count.ToString() + "\n ";
            err += "Warnings : " + _warnings.Count.ToString() + "\n ";
            err += "Info : " + _infos.Count.ToString() + "\n ";
            err += "Misc : " + _messages.Count.ToString();
            return err;
        }
    }
}
