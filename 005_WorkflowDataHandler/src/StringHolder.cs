/// <summary>
/// Wraps one mutable string that is set at construction and can be changed through Value.
/// </summary>
internal class StringHolder
{
    string _value = null;
    public string Value
    {
        get => _value;
        set => _value = value;
    }

    public StringHolder(string s)
    {
        _value = s;
    }
}
