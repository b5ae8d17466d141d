/*
 * Decodes a version-4 binary sprite buffer into a CSpriteData holding frames, animation lists and
 * per-animation times. loadSprite makes a one-use parser. parse reads the version byte, then
 * loadSpriteV4 fills the raw arrays through big-endian readers that move curPos forward.
 * parseSprtie then turns those arrays into CFrame sources, positions, transforms and centers. The
 * raw arrays and curPos are shared state filled in stream order, so parseSprtie must run only
 * after loadSpriteV4 finishes. Any exception during decoding, such as a read past the end or a
 * negative count, makes parse return null.
 */
using UnityEngine;

public class Spriter : CObject
{
    /// <summary>
    /// Width codes for stored fields: 1 reads one unsigned byte, 2 a signed big-endian short and 3
    /// a big-endian int. Code 4 is accepted only for frame entries, where one int packs a whole
    /// part reference.
    /// </summary>
    private const byte TYPE_BYTE = 1;
    private const byte TYPE_SHORT = 2;
    private const byte TYPE_INT_PACKED_ITXY = 4;
    private const byte TYPE_INT = 3;

    /// <summary>
    /// Transform codes as stored in the data; parseSprtie maps each one to the E_TRANSFORM member
    /// of the same name. Codes outside 0 to 7 match no branch and leave the entry at the enum's
    /// default value.
    /// </summary>
    private const byte TRANS_NONE = 0;
    private const byte TRANS_MIRROR_ROT180 = 1;
    private const byte TRANS_MIRROR = 2;
    private const byte TRANS_ROT180 = 3;
    private const byte TRANS_MIRROR_ROT270 = 4;
    private const byte TRANS_ROT90 = 5;
    private const byte TRANS_ROT270 = 6;
    private const byte TRANS_MIRROR_ROT90 = 7;

    /// <summary>
    /// Width code read from the header for each array below, in the same order as the arrays.
    /// </summary>
    private byte partsXType;
    private byte partsYType;
    private byte partsWType;
    private byte partsHType;
    private byte framesInfoType;
    private byte framesPointBaseXType;
    private byte framesPointBaseYType;
    private byte animationsInfoType;
    private byte animationsTimeFrameIntervalType;

    /// <summary>
    /// Part rectangles indexed by part number; frame entries refer to parts by this index.
    /// </summary>
    private float[] partsX;
    private float[] partsY;
    private float[] partsW;
    private float[] partsH;
    /// <summary>
    /// For each frame, either four ints per part (index, transform, x, y) or one packed int per
    /// part, depending on framesInfoType.
    /// </summary>
    private int[][] framesInfo;
    private float[] framesPointBaseX;
    private float[] framesPointBaseY;
    /// <summary>
    /// For each animation, its values as stored; these are handed on unchanged as sprite.animates.
    /// </summary>
    private int[][] animationsInfo;
    /// <summary>
    /// One interval per animation, parallel to animationsInfo.
    /// </summary>
    private int[] animationsTimeFrameInterval;

    /// <summary>
    /// Buffer being decoded and the read offset; every read advances curPos by the number of bytes
    /// it consumed.
    /// </summary>
    private byte[] bytesData;
    private int curPos;

    private CSpriteData sprite;

    private Spriter()
    {

        bytesData = null;
        curPos = 0;
    }

    /// <summary>
    /// Parses with a fresh instance, so no offset or array carries over between calls, and calls
    /// release on it before returning. The result is null when parsing failed.
    /// </summary>
    public static CSpriteData loadSprite(byte[] bytesData)
    {

        Spriter spriter = new Spriter();
        CSpriteData data = spriter.parse(bytesData);
        spriter.release();
        return data;
    }

    private CSpriteData parse(byte[] _bytesData)
    {

        sprite = new CSpriteData();

        try
        {

            bytesData = _bytesData;
            // Only version 4 is decoded; any other leading byte yields null without reading
            // further.
            byte version = readByte();

            if (version == 4)
            {

                loadSpriteV4();
                parseSprtie();
            }
            else
            {

                error("unsupported version - " + version);
                return null;
            }
        }
        catch
        {

            // Any exception from the readers, the array creation or the indexing lands here and
            // becomes a null result, so callers never receive the partly filled sprite.
            error("exception");
            return null;
        }

        return sprite;
    }

    /// <summary>
    /// Reports a read past the end through error. If execution continues, the reader's array
    /// indexing past the end throws IndexOutOfRangeException, which parse catches.
    /// </summary>
    private void checkEOF(int sz)
    {

        if (curPos + sz > bytesData.Length)
        {
            error("Load sprite end of file");
        }
    }

    /// <summary>
    /// Returns 0 to 255; the byte is never sign-extended.
    /// </summary>
    private byte readByte()
    {

        checkEOF(1);

        byte b1 = bytesData[curPos];
        curPos++;

        return b1;
    }

    private short readShort()
    {

        checkEOF(2);

        byte b1 = bytesData[curPos];
        curPos++;

        byte b2 = bytesData[curPos];
        curPos++;

        // Big-endian and signed: bytes 0x01 0x2C give 300, and bytes 0xFF 0xFE give -2 after the
        // cast.
        return (short)((b1 << 8) | b2);
    }

    private int readInt()
    {

        checkEOF(4);

        byte b1 = bytesData[curPos];
        curPos++;

        byte b2 = bytesData[curPos];
        curPos++;

        byte b3 = bytesData[curPos];
        curPos++;

        byte b4 = bytesData[curPos];
        curPos++;

        // Big-endian: bytes 0x00 0x00 0x01 0x00 give 256, and a first byte of 0x80 or more gives a
        // negative int.
        return (b1 << 24) | (b2 << 16) | (b3 << 8) | b4;
    }

    /// <summary>
    /// Reads the v4 layout in stream order. First come nine width-code bytes, then a part count and
    /// each part's X, Y, W, H. Next come a frame count and, per frame, its base X, base Y, entry
    /// count and entries. Then come an animation count and each animation's length and values. Last
    /// is one interval per animation, with no separate count. Counts are signed shorts, so a stored
    /// count of 0x8000 or more is negative and array creation throws OverflowException.
    /// </summary>
    private void loadSpriteV4()
    {

        partsXType = readByte();
        partsYType = readByte();
        partsWType = readByte();
        partsHType = readByte();
        framesInfoType = readByte();
        framesPointBaseXType = readByte();
        framesPointBaseYType = readByte();
        animationsInfoType = readByte();
        animationsTimeFrameIntervalType = readByte();

        short partsCount = readShort();
        partsX = new float[partsCount];

        // Unsupported codes are reported here, before any part is read; the per-part loop repeats
        // the same check in its final else branch.
        if (partsXType != TYPE_BYTE && partsXType != TYPE_SHORT && partsXType != TYPE_INT)
        {

            error("Data type partsXType " + partsXType.ToString() + " not supported.");
        }

        partsY = new float[partsCount];

        if (partsYType != TYPE_BYTE && partsYType != TYPE_SHORT && partsYType != TYPE_INT)
        {

            error("Data type partsYType " + partsYType.ToString() + " not supported.");
        }

        partsW = new float[partsCount];

        if (partsWType != TYPE_BYTE && partsWType != TYPE_SHORT && partsWType != TYPE_INT)
        {

            error("Data type partsWType " + partsWType.ToString() + " not supported.");
        }

        partsH = new float[partsCount];

        if (partsHType != TYPE_BYTE && partsHType != TYPE_SHORT && partsHType != TYPE_INT)
        {

            error("Data type partsHType " + partsHType.ToString() + " not supported.");
        }

        // Fields are interleaved per part, so each part occupies one X, Y, W, H group in the
        // stream. For example, with every code 2 each part takes 8 bytes.
        for (int i = 0; i < partsCount; i++)
        {

            if (partsXType == TYPE_BYTE)
            {

                partsX[i] = readByte();
            }
            else if (partsXType == TYPE_SHORT)
            {

                partsX[i] = readShort();
            }
            else if (partsXType == TYPE_INT)
            {

                partsX[i] = readInt();
            }
            else
            {

                error("Data type partsXType " + partsXType.ToString() + " not supported.");
            }

            if (partsYType == TYPE_BYTE)
            {

                partsY[i] = readByte();
            }
            else if (partsYType == TYPE_SHORT)
            {

                partsY[i] = readShort();
            }
            else if (partsYType == TYPE_INT)
            {

                partsY[i] = readInt();
            }
            else
            {

                error("Data type partsYType " + partsYType.ToString() + " not supported.");
            }

            if (partsWType == TYPE_BYTE)
            {

                partsW[i] = readByte();
            }
            else if (partsWType == TYPE_SHORT)
            {

                partsW[i] = readShort();
            }
            else if (partsWType == TYPE_INT)
            {

                partsW[i] = readInt();
            }
            else
            {

                error("Data type partsWType " + partsWType.ToString() + " not supported.");
            }

            if (partsHType == TYPE_BYTE)
            {

                partsH[i] = readByte();
            }
            else if (partsHType == TYPE_SHORT)
            {

                partsH[i] = readShort();
            }
            else if (partsHType == TYPE_INT)
            {

                partsH[i] = readInt();
            }
            else
            {

                error("Data type partsHType " + partsHType.ToString() + " not supported.");
            }
        }

        // framesInfoType is the only code allowed to be 4 (packed).
        short framesInfoCount = readShort();
        framesInfo = new int[framesInfoCount][];

        if (framesInfoType != TYPE_BYTE && framesInfoType != TYPE_SHORT && framesInfoType != TYPE_INT && framesInfoType != TYPE_INT_PACKED_ITXY)
        {

            error("Load sprite:Data type framesInfoType " + framesInfoType.ToString() + " not supported.");
        }

        framesPointBaseX = new float[framesInfoCount];

        if (framesPointBaseXType != TYPE_BYTE && framesPointBaseXType != TYPE_SHORT && framesPointBaseXType != TYPE_INT)
        {

            error("Load sprite:Data type framesPointBaseXType " + framesPointBaseXType.ToString() + " not supported.");
        }

        framesPointBaseY = new float[framesInfoCount];

        if (framesPointBaseYType != TYPE_BYTE && framesPointBaseYType != TYPE_SHORT && framesPointBaseYType != TYPE_INT)
        {

            error("Load sprite:Data type framesPointBaseYType " + framesPointBaseYType.ToString() + " not supported.");
        }

        for (int i = 0; i < framesInfoCount; i++)
        {

            if (framesPointBaseXType == TYPE_BYTE)
            {

                framesPointBaseX[i] = readByte();
            }
            else if (framesPointBaseXType == TYPE_SHORT)
            {

                framesPointBaseX[i] = readShort();
            }
            else if (framesPointBaseXType == TYPE_INT)
            {

                framesPointBaseX[i] = readInt();
            }
            else
            {

                error("Data type framesPointBaseXType " + framesPointBaseXType.ToString() + " not supported.");
            }

            if (framesPointBaseYType == TYPE_BYTE)
            {

                framesPointBaseY[i] = readByte();
            }
            else if (framesPointBaseYType == TYPE_SHORT)
            {

                framesPointBaseY[i] = readShort();
            }
            else if (framesPointBaseYType == TYPE_INT)
            {

                framesPointBaseY[i] = readInt();
            }
            else
            {

                error("Data type framesPointBaseYType " + framesPointBaseYType.ToString() + " not supported.");
            }

            // Number of parts in this frame. The unpacked codes allocate four ints per part and
            // the packed code one.
            short size = readShort();

            if (framesInfoType == TYPE_BYTE)
            {

                // For example, size 3 allocates 12 ints.
                framesInfo[i] = new int[size << 2];
            }
            else if (framesInfoType == TYPE_SHORT)
            {

                framesInfo[i] = new int[size << 2];
            }
            else if (framesInfoType == TYPE_INT)
            {

                framesInfo[i] = new int[size << 2];
            }
            else if (framesInfoType == TYPE_INT_PACKED_ITXY)
            {

                framesInfo[i] = new int[size];
            }
            else
            {

                error("Data type framesInfoType " + framesInfoType.ToString() + " not supported.");
            }

            for (int j = 0; j < size; j++)
            {

                if (framesInfoType == TYPE_BYTE)
                {

                    // Four consecutive values per part, in this order: part index, transform code,
                    // x, y. parseSprtie reads them back at offsets 0 to 3.
                    int index = j << 2;
                    framesInfo[i][index] = readByte();
                    framesInfo[i][index + 1] = readByte();
                    framesInfo[i][index + 2] = readByte();
                    framesInfo[i][index + 3] = readByte();
                }
                else if (framesInfoType == TYPE_SHORT)
                {

                    int index = j << 2;
                    framesInfo[i][index] = readShort();
                    framesInfo[i][index + 1] = readShort();
                    framesInfo[i][index + 2] = readShort();
                    framesInfo[i][index + 3] = readShort();
                }
                else if (framesInfoType == TYPE_INT)
                {

                    int index = j << 2;
                    framesInfo[i][index] = readInt();
                    framesInfo[i][index + 1] = readInt();
                    framesInfo[i][index + 2] = readInt();
                    framesInfo[i][index + 3] = readInt();
                }
                else if (framesInfoType == TYPE_INT_PACKED_ITXY)
                {

                    // Kept packed here; parseSprtie splits the bit fields.
                    framesInfo[i][j] = readInt();
                }
                else
                {

                    error("Data type framesInfoType " + framesInfoType.ToString() + " not supported.");
                }
            }
        }

        short animationsCount = readShort();
        animationsInfo = new int[animationsCount][];

        if (animationsInfoType != TYPE_BYTE && animationsInfoType != TYPE_SHORT && animationsInfoType != TYPE_INT)
        {

            error("Data type animationsInfoType " + animationsInfoType.ToString() + " not supported.");
        }

        for (int i = 0; i < animationsCount; i++)
        {

            // Each animation stores its own length before its values.
            short count = readShort();
            animationsInfo[i] = new int[count];

            if (animationsInfoType != TYPE_BYTE && animationsInfoType != TYPE_SHORT && animationsInfoType != TYPE_INT)
            {

                error("Data type animationsInfoType " + animationsInfoType.ToString() + " not supported.");
            }

            for (int j = 0; j < count; j++)
            {

                if (animationsInfoType == TYPE_BYTE)
                {

                    animationsInfo[i][j] = readByte();
                }
                else if (animationsInfoType == TYPE_SHORT)
                {

                    animationsInfo[i][j] = readShort();
                }
                else if (animationsInfoType == TYPE_INT)
                {

                    animationsInfo[i][j] = readInt();
                }
                else
                {

                    error("Data type animationsInfoType " + animationsInfoType.ToString() + " not supported.");
                }
            }
        }

        // Intervals follow all the animation lists and reuse animationsCount, so the two arrays
        // always have the same length.
        animationsTimeFrameInterval = new int[animationsCount];

        if (animationsTimeFrameIntervalType != TYPE_BYTE && animationsTimeFrameIntervalType != TYPE_SHORT && animationsTimeFrameIntervalType != TYPE_INT)
        {

            error("Data type animationsTimeFrameIntervalType " + animationsTimeFrameIntervalType.ToString() + " not supported.");
        }

        for (int i = 0; i < animationsCount; i++)
        {

            if (animationsTimeFrameIntervalType == TYPE_BYTE)
            {

                animationsTimeFrameInterval[i] = readByte();
            }
            else if (animationsTimeFrameIntervalType == TYPE_SHORT)
            {

                animationsTimeFrameInterval[i] = readShort();
            }
            else if (animationsTimeFrameIntervalType == TYPE_INT)
            {

                animationsTimeFrameInterval[i] = readInt();
            }
            else
            {

                error("Data type animationsTimeFrameIntervalType " + animationsTimeFrameIntervalType.ToString() + " not supported.");
            }
        }
    }

    /// <summary>
    /// Builds one CFrame per frame with parallel sources, posites and transes arrays, one element
    /// per part, then hands over the animations and converts the intervals. Stored y values are
    /// negated and lowered by the part's height.
    /// </summary>
    private void parseSprtie()
    {

        sprite.frames = new CFrame[framesInfo.Length];

        for (int i = 0; i < sprite.frames.Length; i++)
        {
            sprite.frames[i] = new CFrame();
        }

        for (int i = 0; i < framesInfo.Length; i++)
        {

            if (framesInfoType == TYPE_INT_PACKED_ITXY)
            {

                int count = framesInfo[i].Length;
                sprite.frames[i].sources = new CRect[count];
                sprite.frames[i].posites = new Vector2[count];

                for (int j = 0; j < count; j++)
                {

                    // Packed layout: bits 22 to 31 hold the part index (0 to 1023; the mask drops
                    // sign bits from the shift), bits 18 to 21 the transform code, bits 9 to 17 x
                    // and bits 0 to 8 y (each 0 to 511). For example, 0x00C40A0A gives part 3,
                    // transform 1, x 5 and y 10, so the posite is (5, -partsH[3] - 10).
                    int item = (framesInfo[i][j] >> 22) & 0x3FF;
                    sprite.frames[i].sources[j] = new CRect(partsX[item], partsY[item], partsW[item], partsH[item]);
                    sprite.frames[i].posites[j] = new Vector2((framesInfo[i][j] & 0x3FE00) >> 9, -partsH[item] - (framesInfo[i][j] & 0x0001FF));
                }

                sprite.frames[i].transes = new E_TRANSFORM[count];

                for (int j = 0; j < count; j++)
                {

                    int transformation = (framesInfo[i][j] & 0x3C0000) >> 18;

                    if (transformation == TRANS_NONE)
                    {
                        sprite.frames[i].transes[j] = E_TRANSFORM.NONE;
                    }
                    else if (transformation == TRANS_MIRROR_ROT180)
                    {
                        sprite.frames[i].transes[j] = E_TRANSFORM.MIRROR_ROT180;
                    }
                    else if (transformation == TRANS_MIRROR)
                    {
                        sprite.frames[i].transes[j] = E_TRANSFORM.MIRROR;
                    }
                    else if (transformation == TRANS_ROT180)
                    {
                        sprite.frames[i].transes[j] = E_TRANSFORM.ROT180;
                    }
                    else if (transformation == TRANS_MIRROR_ROT270)
                    {
                        sprite.frames[i].transes[j] = E_TRANSFORM.MIRROR_ROT270;
                    }
                    else if (transformation == TRANS_ROT90)
                    {
                        sprite.frames[i].transes[j] = E_TRANSFORM.ROT90;
                    }
                    else if (transformation == TRANS_ROT270)
                    {
                        sprite.frames[i].transes[j] = E_TRANSFORM.ROT270;
                    }
                    else if (transformation == TRANS_MIRROR_ROT90)
                    {
                        sprite.frames[i].transes[j] = E_TRANSFORM.MIRROR_ROT90;
                    }
                }

                sprite.frames[i].centerPosite = new Vector2(framesPointBaseX[i], -framesPointBaseY[i]);
            }
            else
            {

                // Four ints per part, so the part count is the array length shifted right by 2.
                int count = framesInfo[i].Length >> 2;
                sprite.frames[i].sources = new CRect[count];

                for (int j = 0; j < count; j++)
                {

                    // The index at offset 0 selects the part rectangle. An index at or beyond
                    // partsCount throws, which parse catches.
                    sprite.frames[i].sources[j] = new CRect(partsX[framesInfo[i][j * 4]], partsY[framesInfo[i][j * 4]], partsW[framesInfo[i][j * 4]], partsH[framesInfo[i][j * 4]]);
                }

                sprite.frames[i].posites = new Vector2[count];

                for (int j = 0; j < count; j++)
                {

                    // x at offset 2 is used as stored. y at offset 3 is negated and lowered by the
                    // part's height: height 16 and y 10 give -26.
                    sprite.frames[i].posites[j] = new Vector2(framesInfo[i][j * 4 + 2], -partsH[framesInfo[i][j * 4]] - framesInfo[i][j * 4 + 3]);
                }

                sprite.frames[i].transes = new E_TRANSFORM[count];

                for (int j = 0; j < count; j++)
                {

                    // Offset 1 holds the transform code.
                    if (framesInfo[i][j * 4 + 1] == TRANS_NONE)
                    {
                        sprite.frames[i].transes[j] = E_TRANSFORM.NONE;
                    }
                    else if (framesInfo[i][j * 4 + 1] == TRANS_MIRROR_ROT180)
                    {
                        sprite.frames[i].transes[j] = E_TRANSFORM.MIRROR_ROT180;
                    }
                    else if (framesInfo[i][j * 4 + 1] == TRANS_MIRROR)
                    {
                        sprite.frames[i].transes[j] = E_TRANSFORM.MIRROR;
                    }
                    else if (framesInfo[i][j * 4 + 1] == TRANS_ROT180)
                    {
                        sprite.frames[i].transes[j] = E_TRANSFORM.ROT180;
                    }
                    else if (framesInfo[i][j * 4 + 1] == TRANS_MIRROR_ROT270)
                    {
                        sprite.frames[i].transes[j] = E_TRANSFORM.MIRROR_ROT270;
                    }
                    else if (framesInfo[i][j * 4 + 1] == TRANS_ROT90)
                    {
                        sprite.frames[i].transes[j] = E_TRANSFORM.ROT90;
                    }
                    else if (framesInfo[i][j * 4 + 1] == TRANS_ROT270)
                    {
                        sprite.frames[i].transes[j] = E_TRANSFORM.ROT270;
                    }
                    else if (framesInfo[i][j * 4 + 1] == TRANS_MIRROR_ROT90)
                    {
                        sprite.frames[i].transes[j] = E_TRANSFORM.MIRROR_ROT90;
                    }
                }

                // Unpacked frames subtract one extra unit from the negated base Y, unlike the
                // packed branch. Base Y 20 gives a center y of -21 here and -20 there.
                sprite.frames[i].centerPosite = new Vector2(framesPointBaseX[i], -1.0f - framesPointBaseY[i]);
            }
        }

        // The animation lists are passed on as the same arrays, not copied.
        sprite.animates = animationsInfo;
        sprite.times = new float[animationsTimeFrameInterval.Length];

        for (int i = 0; i < animationsTimeFrameInterval.Length; i++)
        {

            // Stored integers are divided by 1000, so 100 becomes 0.1.
            sprite.times[i] = animationsTimeFrameInterval[i] / 1000.0f;
        }
    }
}
