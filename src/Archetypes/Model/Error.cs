/*
 * Marks a message as an error by fixing its ErrorType to Error, and passes the text and optional
 * exception to ErrorMessage.
 */
using System;

namespace MinoTia.Archetypes.Model
{
    [Serializable]
    public class Error : ErrorMessage
    {
        public override ErrorType ErrorType
        {
            get
            {
                return Model.ErrorType.Error;
            }
        }

        public Error(string text)
            : base(text)
        {
        }

        public Error(Exception e, string text)
            : base(e, text)
        {
        }
    }
}
