/// <summary>
/// Mail contract: plain sends and image sends from title, theme and text, where image sends also
/// take a file name and mark, plus a support check and an E_RESULT.
/// </summary>
public interface IEMail
{
    #region IRelease

    void release();

    #endregion

    #region IEMail

    void send(string title, string theme, string text);
    void sendImage(string title, string theme, string text, string fileName, string fileMark);
    void checkSupported();

    #endregion

    #region attributes

    E_RESULT getResult();

    #endregion
}
