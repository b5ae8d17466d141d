/*
 * Parses INI-style text from a stream or byte array into dictionaries. The first two bytes decide
 * the encoding: a little-endian FEFF mark means UTF-16, and anything else is read as one byte per
 * character. Lines end at any CR or LF. parseEx treats a line with '[' before ']' as a section
 * header and hands the stream to the private parse. That method collects key=value lines and
 * rewinds to the next header so parseEx reads it again. The flat parse overloads return only the
 * pairs that come before the first header.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;


public static class Ini
{
    /// <summary>
    /// UNKNOWN marks a stream whose encoding has not been checked yet; both parsers call
    /// checkFormat only while the format is still UNKNOWN.
    /// </summary>
    private enum E_FORMAT
    {
        UNKNOWN = 0,
        BYTES,
        UNICODE
    }


    public static void print ( Dictionary<string, Dictionary<string, string>> ini )
    {
        foreach ( KeyValuePair<string, Dictionary<string, string>> section in ini )
        {
            MonoBehaviour.print( "[" + section.Key + "]" );
            foreach ( KeyValuePair<string, string> pair in section.Value )
            {
                MonoBehaviour.print( "'" + pair.Key + "' = '" + pair.Value + "'" );
            }
        }
    }


    public static void print ( Dictionary<string, string> ini )
    {
        foreach ( KeyValuePair<string, string> pair in ini )
        {
            MonoBehaviour.print( "'" + pair.Key + "' = '" + pair.Value + "'" );
        }
    }


    /// <summary>
    /// Overloads without lowerCase lowercase keys. The byte-array forms wrap the data in a
    /// MemoryStream and close it, while the stream forms leave the caller's stream open.
    /// </summary>
    public static Dictionary<string, string> parse ( byte[] bytesData )
    {
        return parse( bytesData, true );
    }


    /// <summary>
    /// UNKNOWN makes parse detect the encoding from the bytes at the stream's current position.
    /// </summary>
    public static Dictionary<string, string> parse ( Stream stream )
    {
        return parse( stream, true, E_FORMAT.UNKNOWN );
    }


    public static Dictionary<string, string> parse ( byte[] bytesData, bool lowerCase )
    {
        MemoryStream stream = new MemoryStream( bytesData );
        Dictionary<string, string> list = parse( stream, lowerCase , E_FORMAT.UNKNOWN);
        stream.Close();
        return list;
    }


    public static Dictionary<string, Dictionary<string, string>> parseEx ( byte[] bytesData )
    {
        return parseEx( bytesData, true );
    }


    public static Dictionary<string, Dictionary<string, string>> parseEx ( Stream stream )
    {
        return parseEx( stream, true );
    }


    public static Dictionary<string, Dictionary<string, string>> parseEx ( byte[] bytesData, bool lowerCase )
    {
        MemoryStream stream = new MemoryStream( bytesData );
        Dictionary<string, Dictionary<string, string>> section = parseEx( stream, lowerCase );
        stream.Close();
        return section;
    }


    public static Dictionary<string, Dictionary<string, string>> parseEx ( Stream stream, bool lowerCase )
    {
        Dictionary<string, Dictionary<string, string>> val = new Dictionary<string, Dictionary<string, string>>();
        Dictionary<string, string> pair = null;
        Dictionary<string, string> list;
        string str;
        int beginSection, endSection;
        char ch;
        E_FORMAT format = E_FORMAT.UNKNOWN;

        while ( true )
        {
            str = null;

            while ( true )
            {
                if ( format == E_FORMAT.UNKNOWN )
                {
                    char[] symbols;
                    format = checkFormat( stream, out symbols );
                    if ( format == E_FORMAT.UNKNOWN )
                    {
                        throw( new System.Exception( "unknown ini-file format" ) );
                    }

                    // checkFormat always returns an empty array, so this copy appends nothing and
                    // the next pass reads the first real character.
                    for ( int i=0; i<symbols.Length; i++ )
                    {
                        if ( symbols[i] == '\n' || symbols[i] == '\r' )
                        {
                            str += string.Empty;
                            break;
                        }

                        str = str + symbols[i];
                    }
                }
                else if ( readSymbol( stream, format, out ch ) )
                {
                    if ( ch == '\n' || ch == '\r' )
                    {
                        str += string.Empty;
                        break;
                    }

                    str += ch;
                }
                else
                {
                    break;
                }
            }

            // A null str means the stream ended before any character of this line. An empty line
            // becomes "" through the += string.Empty steps, so it is skipped without ending the
            // loop.
            if ( str == null )
            {
                break;
            }

            beginSection = str.IndexOf( '[' );
            endSection   = str.IndexOf( ']' );

            if ( beginSection >= 0 && endSection >= 0 && beginSection < endSection )
            {
                // parse reads the section body up to the next header and leaves the stream at that
                // header for the next outer pass.
                pair    = parse( stream, lowerCase, format );
                // The name is the text between the first '[' and the first ']', so "x[Main]y"
                // gives Main, and it keeps its case. Non-header lines read here can only come
                // before the first section, and they are dropped.
                str     = str.Substring( beginSection + 1, (endSection - 1) - beginSection );

                // A repeated section merges into the earlier dictionary, with its keys replacing
                // ones already there.
                if ( val.ContainsKey( str ) )
                {
                    list = val[str];
                    foreach ( KeyValuePair<string, string> pare in pair )
                    {
                        list[pare.Key] = pare.Value;
                    }
                    list = null;
                }
                else
                {
                    val[str] = pair;
                }

                pair = null;
            }
        }
        
        return val;
    }

    /// <summary>
    /// Parse stream and fill output list.
    /// </summary>
    /// <param name="stream">source stream</param>
    /// <param name="lowerCase">on/off lower-case for left(key) part</param>

    private static Dictionary<string, string> parse ( Stream stream, bool lowerCase, E_FORMAT format )
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        string[] pair;
        long curPos;
        string curSymbols;
        char curSymbol;
        int k;
        char[] symbols;

        while ( true )
        {
            // The line's start is saved so a header can be unread by seeking back, which needs a
            // seekable stream.
            curPos     = stream.Position;
            curSymbols = null;
            curSymbol  = '?';

            while ( true )
            {
                if ( format == E_FORMAT.UNKNOWN )
                {
                    format = checkFormat( stream, out symbols );
                    if ( format == E_FORMAT.UNKNOWN )
                    {
                        throw( new System.Exception( "unknown ini-file format" ) );
                    }

                    for ( int i=0; i<symbols.Length; i++ )
                    {
                        if ( symbols[i] == '\n' || symbols[i] == '\r' )
                        {
                            curSymbols += string.Empty;
                            break;
                        }

                        curSymbols = curSymbols + symbols[i];
                    }
                }
                else if ( readSymbol( stream, format, out curSymbol ) )
                {
                    if ( curSymbol == '\n' || curSymbol == '\r' )
                    {
                        curSymbols += string.Empty;
                        break;
                    }
                    
                    curSymbols += curSymbol;
                }
                else
                {
                    break;
                }
            }

            if ( curSymbols == null )
            {
                break;
            }

            int curSectionBracket = curSymbols.IndexOf( '[' );
            int endSectionBracket = curSymbols.IndexOf( ']' );

            if ( curSectionBracket >= 0 && endSectionBracket >= 0 && curSectionBracket < endSectionBracket )
            {
                // Rewinding leaves the header for parseEx; for the flat overloads it simply ends
                // parsing at the first section.
                stream.Position = curPos;
                break;
            }

            // Splitting into at most two parts keeps later '=' signs in the value: a=b=c gives key
            // a and value b=c. Lines without '=' are ignored.
            pair = curSymbols.Split( new char[] { '=' }, 2 );

            if ( pair.Length > 1 )
            {
                for ( int j=0; j<2; j++ )
                {
                    // Strips the first character while it is a space, tab, CR or LF, one character
                    // at a time.
                    for ( ; ; ) {
                        k = pair[j].IndexOf( ' ' );
                        if ( k != 0 )           k = pair[j].IndexOf( '\t' );
                        if ( k != 0 )           k = pair[j].IndexOf( '\n' );
                        if ( k != 0 )           k = pair[j].IndexOf( '\r' );
                        if ( k == 0 )           pair[j] = pair[j].Remove( k, 1 );
                        else                    break;
                    }

                    // Strips trailing spaces and tabs: "  Key \t" becomes "Key \t" above, then
                    // "Key " and "Key" here. The length check stops the loop on an all-blank
                    // string.
                    for ( ; ; ) {
                        if ( pair[j].Length == 0 )            break;
                        k = pair[j].LastIndexOf( ' ' );
                        if ( k != (pair[j].Length - 1) )      k = pair[j].IndexOf( '\n' );
                        if ( k != (pair[j].Length - 1) )      k = pair[j].IndexOf( '\r' );
                        if ( k != (pair[j].Length - 1) )      k = pair[j].LastIndexOf( '\t' );
                        if ( k == (pair[j].Length - 1) )      pair[j] = pair[j].Remove( k, 1 );
                        else                    break;
                    }
                }

                // Only keys are lowercased, and a repeated key keeps its last value.
                if ( lowerCase )            pair[0] = pair[0].ToLower();
                
                parameters[pair[0]] = pair[1];
            }
        }

        return parameters;
    }


    private static bool readSymbol ( Stream stream, E_FORMAT format, out char symbol )
    {
        symbol = '?';

        // Each byte maps to the char with the same code, so bytes above 0x7F become Latin-1
        // characters.
        if ( format == E_FORMAT.BYTES )
        {
            int in1    = stream.ReadByte();
            if ( in1 >= 0 )
            {
                symbol = (char)in1;
                return true;
            }
        }
        else if ( format == E_FORMAT.UNICODE )
        {
            int in1    = stream.ReadByte();
            if ( in1 >= 0 )
            {
                int in2 = stream.ReadByte();
                if ( in2 >= 0 )
                {
                    // Low byte first: 0x41 0x00 gives 'A'. A lone final byte is treated as the end
                    // of the stream.
                    symbol = (char)((byte)in1 + ((byte)in2 << 8));
                    return true;
                }
            }
        }

        return false;
    }


    private static E_FORMAT checkFormat ( Stream stream, out char[] symbols )
    {
        symbols = new char[0];

        int int1    = stream.ReadByte();
        if ( int1 >= 0 )
        {
            int int2 = stream.ReadByte();
            if ( int2 >= 0 )
            {
                // Bytes FF FE combine to 0xFEFF and are consumed as a byte order mark; any other
                // pair is unread so it is parsed as text.
                int int12 = ((byte)int1) + (((byte)int2) << 8);

                if ( int12 == 0xFEFF )
                {
                    return E_FORMAT.UNICODE;
                }
                else
                {
                    stream.Position -= 2;
                    return E_FORMAT.BYTES;
                }
            }
            
            // Input shorter than two bytes counts as unknown, so empty or one-byte data makes both
            // parsers throw.
            return E_FORMAT.UNKNOWN;
        }

        return E_FORMAT.UNKNOWN;
    }
}
