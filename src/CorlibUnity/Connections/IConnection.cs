/// <summary>
/// Connection contract offering release, a check call and an E_RESULT accessor.
/// </summary>
public interface IConnection
{
    #region IRelease interface

    void release();

    #endregion

    void check();

    #region attributes

    E_RESULT getResult();

    #endregion
}
