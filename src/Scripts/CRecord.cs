/// <summary>
/// Immutable pair of an E_RECORD type and a string.
/// </summary>
public class CRecord
{
    public readonly E_RECORD type;
    public readonly string str;

    public CRecord(E_RECORD _type, string _str)
    {
        type = _type;
        str = _str;
    }
}
