namespace MinoTia.Archetypes.Model
{
    /// <summary>
    /// Whether an attribute must, may or must not be there.
    /// </summary>
    public enum Existence
    {
        Mandatory,
        Optional,
        None
    }
}
