/*
 * Marks a message as informational by fixing its ErrorType to Info, and passes the text and
 * optional exception to ErrorMessage.
 */
using System;

namespace MinoTia.Archetypes.Model
{
    [Serializable]
    public class Info : ErrorMessage
    {
        public override ErrorType ErrorType
        {
            get
            {
                return Model.ErrorType.Info;
            }
        }

        public Info(string text)
            : base(text)
        {
        }

        public Info(Exception e, string text)
            : base(e, text)
        {
        }
    }
}
