using System;
using System.IO;

/// <summary>
/// Класс шифрования по алгоритму RC6.
/// </summary>
public class CRC6Crypt : CCrypt
{
    //!Число проходов шифрации.
    private int rounds;
    //!Длина машинного слова.
    private const int W = 32;
    //!Коэффициент q.
    private uint q;
    //!Коэффициент p.
    private uint p;
    //!Кол-во битов в W.
    private int lgW;

    //Регистр A
    private uint a;
    //Регистр B
    private uint b;
    //Регистр C
    private uint c;
    //Регистр D
    private uint d;

    //!Начальное значение.
    private byte[] iv;

    //!Ключ.
    private uint[] key32;

    /// <param name="_rounds">Число проходов шифрации.</param>
    /// <param name="_key">Ключ (128 бит).</param>
    /// <param name="_iv">Начальное значение (128 бит).</param>
    public CRC6Crypt(int _rounds, byte[] _key, byte[] _iv)
    {
        //Число проходов
        rounds = _rounds;
        //Проверяем размера ключа.
        if (_key.Length * 8 % W != 0)
            throw new Exception("Error key length, want (key.Length % 32)==0 bits");
        // The iv must be exactly 16 bytes, because padding takes one iv byte per position within a
        // 16-byte block.
        if (_iv.Length * 8 != 128)
            throw new Exception("Error iv length, want 128 bits");
       //Число через экспоненту по чудесным объяснениям в википедии
        q = (uint)Math.Round(0.718281828459045235360287471352d * Math.Pow(2, W));
       //Предыдущие вычисления дают число с остатком деленном на 2, поэтому прибавляем единицу для достижения нечетности
	    if (q % 2 == 0) q++;

        // p comes from the fractional part of the golden ratio, scaled by 2^32 and forced odd in
        // the same way as q.
        p = (uint)Math.Round(((Math.Sqrt(5) + 1) / 2 - 1) * Math.Pow(2, W));
	    if (p % 2 == 0) p++;

        // log2(32) = 5, the number of bits that select a 32-bit rotation.
        lgW = (int)(Math.Log(W) / Math.Log(2));
       //Разворачиваем ключ в массив 32 битных данных (алгоритм работает на 32 битах)
        key32 = expansionKey(byteToUInt32(_key));
       //Копируем IV ключ доступна для изменений ), без изменения оригинального
        iv = new byte[_iv.Length];
        Array.Copy(_iv, iv, iv.Length);
    }

    /// <summary>
    /// C# masks uint shift counts to 5 bits, so a shift of 0 gives value | value = value.
    /// </summary>
    public uint rightShift(uint value, int shift) { return (value >> shift) | (value << (W - shift)); } //!Циркулярный сдвиг вправо.
    public uint leftShift(uint value, int shift) { return (value << shift) | (value >> (W - shift)); } //!Циркулярный сдвиг влево.
    //!Функция обрезки битов для сдвиговых регистров.
    private int offsetAmount(int v)
    {
        // Keeps the low lgW bits of v, e.g. 3 stays 3 and 5 stays 5.
        v = v << (W - lgW);
        v = v >> (W - lgW);
        return v;
    }
    /// <summary>
    /// Превращает массив 8-битных данных в массив 32-битных данных.
    /// </summary>
    /// <param name="arr">Массив 8-битмых данных, эл-ты в little_endian.</param>
    /// <returns>Массив 32-битных данных.</returns>
    public uint[] byteToUInt32(byte[] arr)
    {
        if (arr.Length * 8 % W != 0) throw new Exception("Error length");
        uint[] result = new uint[arr.Length * 8 / W];
        for (int i = 0; i < result.Length; i++)
            result[i] = (uint)arr[i * 4] |//младший байт
                        ((uint)arr[i * 4 + 1] << 8) |
                        ((uint)arr[i * 4 + 2] << 16) |
                        ((uint)arr[i * 4 + 3] << 24);//старший байт
        return result;
    }
    /// <summary>
    /// Превращает массив 32-битных данных в массив 8-битных данных.
    /// </summary>
    /// <param name="arr32">Массив 32-битных данных.</param>
    /// <returns>Массив 8-битных данных, эл-ты в little_endian.</returns>
    public byte[] uint32ToByte(uint[] arr32)
    {
        byte[] result = new byte[arr32.Length * W / 8];
        for (int i = 0; i < arr32.Length; i++)
        {
            result[i * 4] = (byte)(arr32[i] & 0xFF);//младший байт
            result[i * 4 + 1] = (byte)((arr32[i] >> 8) & 0xFF);
            result[i * 4 + 2] = (byte)((arr32[i] >> 16) & 0xFF);
            result[i * 4 + 3] = (byte)((arr32[i] >> 24) & 0xFF);//старший байт
        } 
        return result;
    }

    /// <summary>
    /// Разворачивание ключа
    /// </summary>
    /// <param name="l">Ключ</param>
    /// <returns>Развернутый ключ</returns>
    private uint[] expansionKey(uint[] l)
    {
        // The expanded key has 2 * rounds + 4 words, e.g. 44 words for 20 rounds.
        uint[] result = new uint[2 * rounds + 4];
        result[0] = p;
        for (int i = 1; i < 2 * rounds + 4; i++)
            result[i] = result[i - 1] + q;

        a = 0;
        b = 0;
        int i1 = 0;
        int j = 0;
        // Runs 3 * max(key words, table words) steps, e.g. 3 * 44 = 132 for a 4-word key and 20
        // rounds.
        for (int T = 3 * Math.Max(l.Length, 2 * rounds + 4), n = 1; n <= T; n++)
        {
            a = result[i1] = leftShift(result[i1] + a + b, offsetAmount(3));
            // This overwrites l, which is the fresh array from byteToUInt32, so the caller's key
            // bytes are left untouched.
            b = l[j] = leftShift(l[j] + a + b, offsetAmount((int)(a + b)));
            i1 = (i1 + 1) % (2 * rounds + 4);
            j = (j + 1) % (l.Length);
        }

        return result;
    }
    /// <summary>
    /// Расширение данных до 128 битных блоков.
    /// </summary>
    /// <param name="data">Исходные данные.</param>
    /// <returns>Расширенные данные.</returns>
    private byte[] expansionData(byte[] data, byte[] iv)
    {
        int length = data.Length / 16;
        // Rounds up to whole 16-byte blocks, with at least one: 5 bytes -> 16, 0 bytes -> 16.
        if (data.Length % 16 != 0 || length == 0) length++;
        byte[] result = new byte[length * 16];
        Array.Copy(data, result, data.Length);
        for (int i = data.Length; i < result.Length; i++)
            result[i] = iv[iv.Length - 1 - i];
        return result;
    }
    //Шифрация одного блока данных.
    private void encryptBlock(uint[] s)
    {
        // The block is held in fields a..d, so one instance can process only one stream at a time.
        // s must hold 2 * rounds + 4 words.
        b = b + s[0];
        d = d + s[1];

        {
            uint i, j;
            for (int round = 1; round <= rounds; round++)
            {
                i = leftShift(b * (2 * b + 1), lgW);
                j = leftShift(d * (2 * d + 1), lgW);                
                a = leftShift(a ^ i, offsetAmount((int)j)) + s[2 * round];
                c = leftShift(c ^ j, offsetAmount((int)i)) + s[2 * round + 1];

                // Rotates the registers: (a, b, c, d) <- (b, c, d, a).
                i = a;
                a = b;
                b = c;
                c = d;
                d = i;
            }
        }

        a = a + s[2 * rounds + 2];
        c = c + s[2 * rounds + 3];
    }
    //Расшифрация одного блока данных.
    private void decryptBlock(uint[] s)
    {
        a -= s[2 * rounds + 2];
        c -= s[2 * rounds + 3];


        {
            uint i, j;
            for (int round = rounds; round >= 1; round--)
            {
                // The inverse rotation comes first, undoing the rounds in reverse order.
                i = d;
                d = c;
                c = b;
                b = a;
                a = i;
                
                j = leftShift(d * (2 * d + 1), offsetAmount(lgW));
                i = leftShift(b * (2 * b + 1), offsetAmount(lgW));
                a = rightShift(a - s[2 * round], offsetAmount((int)j)) ^ i;
                c = rightShift(c - s[2 * round + 1], offsetAmount((int)i)) ^ j;
            }
        }

        d -= s[1];
        b -= s[0];
    }
    /// <summary>
    /// Bytes before stream.Position are kept as they are. The rest is replaced by ciphertext padded
    /// to whole blocks: 20 -&gt; 32, 32 -&gt; 48, 0 -&gt; 16. Position is left at the end.
    /// </summary>
    public override void encrypt(MemoryStream stream)
    {
        MemoryStream tmp = new MemoryStream();
        // GetBuffer needs a MemoryStream whose buffer is exposable.
        tmp.Write(stream.GetBuffer(), (int)stream.Position, (int)(stream.Length - stream.Position));
        tmp.Position = 0;
        // Truncating at the start point makes the ciphertext overwrite the plaintext in place.
        stream.SetLength(stream.Position);
        long start = stream.Position;

        BinaryReader reader = new BinaryReader(tmp);
        BinaryWriter writer = new BinaryWriter(stream);

        // The <= continues after the last full block, so input already a multiple of 16 still gets
        // a full padding block.
        while (stream.Position - start <= tmp.Length)
        {
            if (tmp.Position + 16 <= tmp.Length)//16 байт.
            {
                a = reader.ReadUInt32();
                b = reader.ReadUInt32();
                c = reader.ReadUInt32();
                d = reader.ReadUInt32();
            }
            else //Последний расширяемый блок.
            {
                byte[] lastBytes = new byte[tmp.Length - tmp.Position];
                reader.Read(lastBytes, 0, lastBytes.Length);
                uint[] lastWords = byteToUInt32(expansionData(lastBytes, iv));
                a = lastWords[0];
                b = lastWords[1];
                c = lastWords[2];
                d = lastWords[3];
            }
            // Each block is encrypted on its own with the same expanded key.
            encryptBlock(key32);
            writer.Write(a);
            writer.Write(b);
            writer.Write(c);
            writer.Write(d);
        }
        tmp.Close();
    }
    /// <summary>
    /// The tail from Position must be a whole number of 16-byte blocks, otherwise this throws.
    /// Empty input writes nothing. Position is rewound to the start.
    /// </summary>
    public override void decrypt(MemoryStream stream)
    {
        MemoryStream tmp = new MemoryStream();
        tmp.Write(stream.GetBuffer(), (int)stream.Position, (int)(stream.Length - stream.Position));
        tmp.Position = 0;
        stream.SetLength(stream.Position);
        long start = stream.Position;

        BinaryReader reader = new BinaryReader(tmp);
        BinaryWriter writer = new BinaryWriter(stream);

        while (tmp.Position < tmp.Length)
        {
            if (tmp.Position + 16 <= tmp.Length)//16 байт.
            {
                a = reader.ReadUInt32();
                b = reader.ReadUInt32();
                c = reader.ReadUInt32();
                d = reader.ReadUInt32();
            }
            else 
            {
                throw new Exception("Error stream size");
            }
            decryptBlock(key32);
            if (tmp.Position >= tmp.Length)
            {
                //Последний блок: отбрасываем байты дополнения.
                byte[] lastBlock = uint32ToByte(new uint[] { a, b, c, d });
                // Trailing bytes that match the padding pattern are dropped, scanning from the
                // end. A block that is all padding writes nothing.
                for (int i = lastBlock.Length - 1; i >= 0; i--)
                {
                    if (lastBlock[i] != iv[iv.Length - i - 1])
                    {
                        writer.Write(lastBlock, 0, i + 1);
                        break;
                    }
                }
            }
            else
            {
                writer.Write(a);
                writer.Write(b);
                writer.Write(c);
                writer.Write(d);
            }
        }
        tmp.Close();
        stream.Position = start;
    }
}
