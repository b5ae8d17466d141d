/*
 * Picks a cipher implementation from an E_CRYPT value and applies it to either a MemoryStream or a
 * byte array. The string overloads turn the key and IV into bytes with ASCII encoding and call the
 * byte overloads. Those build a new crypter through createCrypt on every call and pass the data to
 * it.
 */
using System.IO;
using System.Text;
using UnityEngine;


public static class Crypt
{
	public static void encrypt ( MemoryStream stream, E_CRYPT crypt, string key, string iv )
    {
        // ASCII encoding maps every non-ASCII character to '?', so two keys that differ only in
        // such characters produce the same bytes.
        encrypt( stream, crypt, System.Text.Encoding.ASCII.GetBytes( key ), System.Text.Encoding.ASCII.GetBytes( iv ) );
    }


    public static void decrypt (MemoryStream stream, E_CRYPT crypt, string key, string iv)
    {
        decrypt( stream, crypt, System.Text.Encoding.ASCII.GetBytes( key ), System.Text.Encoding.ASCII.GetBytes( iv ) );
    }


	public static void encrypt ( MemoryStream stream, E_CRYPT crypt, byte[] key, byte[] iv )
    {
        // The stream overloads return nothing; the outcome is whatever the crypter does with the
        // stream passed in.
        CCrypt crypter = createCrypt( crypt, key, iv );
        crypter.encrypt( stream );
    }


    public static void decrypt (MemoryStream stream, E_CRYPT crypt, byte[] key, byte[] iv)
    {
        CCrypt crypter = createCrypt( crypt, key, iv );
        crypter.decrypt( stream );
    }

    public static byte[] encrypt ( byte[] data, E_CRYPT crypt, string key, string iv )
    {
        return encrypt( data, crypt, System.Text.Encoding.ASCII.GetBytes( key ), System.Text.Encoding.ASCII.GetBytes( iv ) );
    }


    public static byte[] decrypt ( byte[] data, E_CRYPT crypt, string key, string iv )
    {
        return decrypt( data, crypt, System.Text.Encoding.ASCII.GetBytes( key ), System.Text.Encoding.ASCII.GetBytes( iv ) );
    }


    public static byte[] encrypt ( byte[] data, E_CRYPT crypt, byte[] key, byte[] iv )
    {
        CCrypt crypter = createCrypt( crypt, key, iv );
        return crypter.encrypt( data );
    }


    public static byte[] decrypt ( byte[] data, E_CRYPT crypt, byte[] key, byte[] iv )
    {
        CCrypt crypter = createCrypt( crypt, key, iv );
        return crypter.decrypt( data );
    }


    /// <summary>
    /// XOR and the two RC6 values get dedicated classes, and the two RC6 cases differ only in the
    /// number passed first. Every other value, including the AES_256 used by Config, goes to
    /// CNetCrypt along with the enum itself.
    /// </summary>
    private static CCrypt createCrypt ( E_CRYPT crypt, byte[] key, byte[] iv )
    {
        switch ( crypt )
        {
            case E_CRYPT.XOR:
                return new CXorCrypt( key, iv );
            case E_CRYPT.RC6:
                return new CRC6Crypt( 20, key, iv );
            case E_CRYPT.RC6_10:
                return new CRC6Crypt( 10, key, iv );
            default:
                return new CNetCrypt( crypt, key, iv );
        }
    }
}
