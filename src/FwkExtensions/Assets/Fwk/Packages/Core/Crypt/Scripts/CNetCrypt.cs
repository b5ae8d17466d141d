/*
 * Implements CCrypt with a .NET symmetric cipher in CBC mode chosen by E_CRYPT. For COPY no
 * algorithm is made, and both stream methods leave the stream unchanged. Otherwise each stream
 * method replaces everything from the current position to the end with the cipher output, so bytes
 * before that position are kept.
 */
using System;
using System.IO;
using System.Security.Cryptography;

public class CNetCrypt : CCrypt
{
    private SymmetricAlgorithm algorithm;
    private byte[] iv;

    public CNetCrypt( E_CRYPT crypt, byte[] key, byte[] _iv )
    {
        if ( crypt == E_CRYPT.COPY )
        {
            return;
        }

        if ( crypt == E_CRYPT.RC2 )
        {
            algorithm = RC2.Create();
        }
        else if ( crypt == E_CRYPT.DES )
        {
            algorithm = DES.Create();
        }
        else
        {
            algorithm = Aes.Create();
            // Any E_CRYPT value other than COPY, RC2, DES and AES_128 reaches this branch and gets
            // AES with a 256-bit key.
            algorithm.KeySize = crypt == E_CRYPT.AES_128 ? 128 : 256;
        }

        // Key and IV are trimmed to the sizes the algorithm needs, for example 32 and 16 bytes for
        // AES-256; shorter inputs make Array.Copy throw.
        algorithm.Key = cut( key, algorithm.KeySize / 8 );
        iv = cut( _iv, algorithm.BlockSize / 8 );
    }

    public override void encrypt( MemoryStream stream )
    {
        if ( algorithm != null )
        {
            long start = stream.Position;
            replace( stream, start, algorithm.EncryptCbc( readRest( stream ), iv ) );
        }
    }

    public override void decrypt( MemoryStream stream )
    {
        if ( algorithm != null )
        {
            long start = stream.Position;
            replace( stream, start, algorithm.DecryptCbc( readRest( stream ), iv ) );
            // Unlike encrypt, which leaves the position at the end, decrypt rewinds to start so
            // the plaintext can be read next.
            stream.Position = start;
        }
    }

    private static byte[] cut( byte[] bytes, int length )
    {
        byte[] result = new byte[length];
        Array.Copy( bytes, result, length );
        return result;
    }

    private static byte[] readRest( MemoryStream stream )
    {
        byte[] data = new byte[stream.Length - stream.Position];
        stream.Read( data, 0, data.Length );
        return data;
    }

    private static void replace( MemoryStream stream, long start, byte[] data )
    {
        stream.SetLength( start );
        stream.Position = start;
        stream.Write( data, 0, data.Length );
    }
}
