/// <summary>
/// Purchase contract: support check, buy by id, restore with results taken as a string through
/// robRestored, an E_RESULT, and a popup flag.
/// </summary>
public interface IPurchases
{
    #region IRelease

    void release();

    #endregion

    #region IPurchases

    void checkSupported();
    void buy(string id);

    #endregion

    #region attributes

    E_RESULT getResult();

    #endregion

    // restore purchases
    void restore();
    string robRestored();

    bool isNeedPopup();
}
