/// <summary>
/// Profile data that writes itself to and reads itself from binary streams.
/// </summary>
public interface IUserConfig
{
    #region IUserConfig interface

    void saveToStream(System.IO.BinaryWriter bin);
    void loadFromStream(System.IO.BinaryReader bin);

    #endregion
}
