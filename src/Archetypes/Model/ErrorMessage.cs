/*
 * Holds an error's text and an optional exception, and formats them with a category that derived
 * classes can change by overriding ErrorType.
 */
using System;
using System.Xml.Serialization;

namespace MinoTia.Archetypes.Model {

  [Serializable]
  public class ErrorMessage {
    private string _text;
    private Exception _exception;

    public virtual ErrorType ErrorType {
      get { return ErrorType.Message; }
    }

    public Exception Exception {
      get { return _exception; }
      set { _exception = value; }
    }

    public string Text {
      get { return _text; }
      set { _text = value; }
    }

    public override string ToString() {
      return ErrorType.ToString() + " : " + _text;
    }

    public ErrorMessage(String text) {
      _text = text;
    }

    /// <summary>
    /// Chains to the text-only constructor, so this body only has to set the exception.
    /// </summary>
    public ErrorMessage(Exception e, String text) : this(text) {
      _exception = e;
    }
  }
}
