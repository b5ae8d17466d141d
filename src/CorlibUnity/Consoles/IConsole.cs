/// <summary>
/// Console contract that can be released and shown, adds objects as records by E_RECORD kind or
/// through shortcuts for several kinds, and executes text commands.
/// </summary>
public interface IConsole
{
    // IRelease interface

    bool isReleased();
    void release();

    // IShow interface

    bool isShowed();

    // methods

    void addError(System.Object obj);
    void addWarning(System.Object obj);
    void addMessage(System.Object obj);
    void addDebugle(System.Object obj);
    void addException(System.Object obj);
    void addRecord(E_RECORD record, System.Object obj);

    void execute(string command);
}
