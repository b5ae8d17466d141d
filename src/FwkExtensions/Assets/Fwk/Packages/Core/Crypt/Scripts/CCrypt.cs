/*
 * Gives byte-array encrypt and decrypt on top of the subclasses' in-place stream versions: the
 * array is copied into a new stream, transformed, and returned whole through ToArray.
 */
using System.IO;

public abstract class CCrypt
{
    public abstract void encrypt( MemoryStream stream );

    public abstract void decrypt( MemoryStream stream );

    public byte[] encrypt( byte[] data )
    {
        MemoryStream stream = toStream( data );
        encrypt( stream );
        return stream.ToArray();
    }

    public byte[] decrypt( byte[] data )
    {
        MemoryStream stream = toStream( data );
        decrypt( stream );
        return stream.ToArray();
    }

    private static MemoryStream toStream( byte[] data )
    {
        MemoryStream stream = new MemoryStream( data.Length );
        stream.Write( data, 0, data.Length );
        // Rewinding lets the stream methods read the data that was just written, starting from its
        // first byte.
        stream.Position = 0;
        return stream;
    }
}
