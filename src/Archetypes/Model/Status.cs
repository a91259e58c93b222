/*
 * Collects diagnostics from two stages. The first stage is a ParserStatus parsed from the parser's
 * status text, and the second holds errors, warnings and infos added through the Add methods or
 * the Messages list. The counts, ToString and GetState add the two stages together, so each of
 * them dereferences the ParserStatus. It must be set, by the string constructor or the
 * ParserStatus setter, before any of them is called.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace MinoTia.Archetypes.Model
{
    [Serializable]
    public class Status
    {
        private ParserStatus _parserStatus;

        /// <summary>
        /// Warnings and Errors have no setters, so these lists last for the life of the object,
        /// while Messages and Infos can be replaced.
        /// </summary>
        private List<Warning> _warnings = new List<Warning>();
        private List<Error> _errors = new List<Error>();
        private List<Info> _infos = new List<Info>();
        private List<ErrorMessage> _messages = new List<ErrorMessage>();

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

        public ParserStatus ParserStatus
        {
            get
            {
                return _parserStatus;
            }
            set
            {
                _parserStatus = value;
            }
        }

        public List<Warning> Warnings
        {
            get
            {
                return _warnings;
            }
        }

        public List<Error> Errors
        {
            get
            {
                return _errors;
            }
        }

        /// <summary>
        /// Leaves ParserStatus null, so the counts, ToString and GetState throw a
        /// NullReferenceException until ParserStatus is assigned.
        /// </summary>
        public Status()
        {
        }

        /// <summary>
        /// Field initializers still run here, so the second-stage lists exist, empty, beside the
        /// parsed first-stage lists.
        /// </summary>
        public Status(string parserStatus)
        {
            _parserStatus = new ParserStatus(parserStatus);
        }

        public void AddWarning(string text)
        {
            _warnings.Add(new Warning(text));
        }

        public void AddWarning(Exception e, string text)
        {
            _warnings.Add(new Warning(e, text));
        }

        public void AddInfo(string text)
        {
            _infos.Add(new Info(text));
        }

        public void AddInfo(Exception e, string text)
        {
            _infos.Add(new Info(e, text));
        }

        public void AddError(string text)
        {
            _errors.Add(new Error(text));
        }

        public void AddError(Exception e, string text)
        {
            _errors.Add(new Error(e, text));
        }

        public override string ToString()
        {
            // Each total sums both stages; for example, two parser errors and one added error give
            // "Errors : 3".
            int errors = _errors.Count + _parserStatus.Errors.Count;
            int warnings = _warnings.Count + _parserStatus.Warnings.Count;
            int messages = _messages.Count + _parserStatus.Messages.Count;
            int infos = _infos.Count + _parserStatus.Infos.Count;

            string err = "Errors : " + errors.ToString() + "\n ";
            err += "Warnings : " + warnings.ToString() + "\n ";
            err += "Info : " + infos.ToString() + "\n ";
            // Unlike ParserStatus, this summary labels the miscellaneous count Messages and ends
            // with a trailing newline and space.
            err += "Messages : " + messages.ToString() + "\n ";

            return err;
        }

        public int ErrorCount
        {
            get
            {
                return _errors.Count + _parserStatus.Errors.Count;
            }
        }

        public int WarningCount
        {
            get
            {
                return _warnings.Count + _parserStatus.Warnings.Count;
            }
        }

        public int MessageCount
        {
            get
            {
                return _messages.Count + _parserStatus.Messages.Count;
            }
        }

        public int InfoCount
        {
            get
            {
                return _infos.Count + _parserStatus.Infos.Count;
            }
        }

        /// <summary>
        /// Writes one section per kind, in the order errors, warnings, messages and infos. Each
        /// section starts with the combined count, then lists first-stage entries from ParserStatus
        /// before second-stage entries from this object.
        /// </summary>
        public string GetState()
        {
            // No newline is appended between sections or entries. Each entry starts with a tab,
            // its stage label and another tab, so the result is one line unless the entry texts
            // contain newlines.
            System.Text.StringBuilder builder = new StringBuilder();

            // Errors
            builder.Append("Errors : " + ErrorCount);
            foreach (Error err in ParserStatus.Errors)
            {
                builder.Append("\t[First Stage Error]\t" + err.ToString());
            }

            foreach (Error error in this.Errors)
            {
                builder.Append("\t[Second Stage Error]\t" + error.ToString());
            }

            // Warnings
            builder.Append("Warnings : " + WarningCount);
            foreach (Warning warn in ParserStatus.Warnings)
            {
                builder.Append("\t[First Stage Warning]\t" + warn.ToString());
            }

            foreach (Warning warn in this.Warnings)
            {
                builder.Append("\t[Second Stage Warning]\t" + warn.ToString());
            }

            // Messages
            builder.Append("Messages : " + MessageCount);
            foreach (ErrorMessage msg in ParserStatus.Messages)
            {
                builder.Append("\t[First Stage Message]\t" + msg.ToString());
            }

            foreach (ErrorMessage msg in this.Messages)
            {
                builder.Append("\t[Second Stage Message]\t" + msg.ToString());
            }

            // Infos
            builder.Append("Infos : " + InfoCount);
            foreach (Info inf in ParserStatus.Infos)
            {
                builder.Append("\t[First Stage Info]\t" + inf.ToString());
            }
            foreach (Info inf in this.Infos)
            {
                builder.Append("\t[Second Stage Info]\t" + inf.ToString());
            }

            return builder.ToString();
        }
    }
}
