namespace MinoTia.Archetypes.Model
{
    /// <summary>
    /// The kind of an ErrorMessage.
    /// </summary>
    public enum ErrorType
    {
        Message,
        Error,
        Warning,
        Info
    }
}
