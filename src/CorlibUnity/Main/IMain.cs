/// <summary>
/// Top-level entry contract with just release and process calls.
/// </summary>
public interface IMain
{
    void release();
    void process();
}
