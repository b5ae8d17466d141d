/*
 * XORs every byte from the stream's current position to its end with the key, repeating the key as
 * often as needed, and copies the bytes before that position unchanged. The stream is then
 * rewritten from the buffer, so its length does not change. Because XOR undoes itself, decrypt
 * runs the same transform. Encrypt leaves the position at the end of the stream, while decrypt
 * moves it back to where the data began.
 */
using System;
using System.IO;

public class CXorCrypt : CCrypt
{
    byte[] key;
    byte[] iv;

    /// <summary>
    /// Both arrays are copied here, so later changes to the caller's arrays do not affect the
    /// transform.
    /// </summary>
    public CXorCrypt(byte[] _key, byte[] _iv)
    {
        key = new byte[_key.Length];
        Array.Copy(_key, key, key.Length);

        iv = new byte[_iv.Length];
        Array.Copy(_iv, iv, iv.Length);
    }

    public override void encrypt(MemoryStream stream)
    {
        MemoryStream buffer = new MemoryStream();
        int start = (int)(stream.Position);
        buffer.Write(stream.GetBuffer(), 0, start);
        // The key index counts from the start position, not from offset zero: with a 3-byte key,
        // the byte at start+4 is XORed with key[1]. An empty key throws DivideByZeroException as
        // soon as there is a byte to process.
        for (int i = 0; i < stream.Length - start; i++)
        {
            byte a = (byte)(stream.ReadByte());
            buffer.WriteByte((byte)(a^key[i%key.Length]));
        }
        stream.SetLength(0);
        stream.Write(buffer.GetBuffer(), 0, (int)buffer.Length);
    }
    public override void decrypt(MemoryStream stream)
    {
        MemoryStream buffer = new MemoryStream();
        int start = (int)(stream.Position);
        buffer.Write(stream.GetBuffer(), 0, start);
        for (int i = 0; i < stream.Length - start; i++)
        {
            byte a = (byte)(stream.ReadByte());
            buffer.WriteByte((byte)(a ^ key[i % key.Length]));
        }
        stream.SetLength(0);
        stream.Write(buffer.GetBuffer(), 0, (int)buffer.Length);
        stream.Position = start;
    }
}
