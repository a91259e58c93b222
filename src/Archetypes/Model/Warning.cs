/*
 * Marks a message as a warning by fixing its ErrorType to Warning, and passes the text and
 * optional exception to ErrorMessage.
 */
using System;

namespace MinoTia.Archetypes.Model
{
    [Serializable]
    public class Warning : ErrorMessage
    {
        public override ErrorType ErrorType
        {
            get
            {
                return Model.ErrorType.Warning;
            }
        }

        public Warning(string text)
            : base(text)
        {
        }

        public Warning(Exception e, string text)
            : base(e, text)
        {
        }
    }
}
