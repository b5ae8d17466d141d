/*
 * Turns a string into positioned glyphs for a font. locateChars() wraps the string to a line
 * width, reorders Hebrew for right-to-left display, splits it into lines and returns each
 * character with its offset. Every setter passes the full current settings to the abstract
 * setTextEx(), and locateChars() is where text, alignment and width are actually stored.
 * locateChars() also keeps the font's character usage in step: it releases the old text before it
 * marks the new one, and release() releases whatever text is current.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public abstract class CText : CDrawableText
{
    /// <summary>
    /// A glyph and its position, relative to the text's anchor point at (0,0).
    /// </summary>
    protected struct SCharLocate
    {
        public CChar ch;
        public Vector2 posite;

        public SCharLocate(CChar _ch, Vector2 _posite)
        {
            ch = _ch;
            posite = _posite;
        }
    }
    
    private CFont font;

    private string text;

    private E_HALIGN horAlign;


    private E_VALIGN verAlign;

    /// <summary>
    /// The wrap width; zero or less turns wrapping off.
    /// </summary>
    private float lineWidth;

    public CText(CFont _font)
        : base(_font.getTexture())
    {
        font = _font;
        text = string.Empty;
        verAlign = E_VALIGN.MIDDLE;
        horAlign = E_HALIGN.MIDDLE;
        lineWidth = 0;
    }
    
    /// <summary>
    /// Uses the same text plus a trailing space that locateChars() marked, so the font's usage
    /// counts stay balanced.
    /// </summary>
    public override void release()
    {
    	base.release();
        if (text != null && text.Length > 0)
        {
            getFont().unuseChars(text + " ");
        }
    }

    public abstract void setTextEx(string text, E_HALIGN horAlign, E_VALIGN verAlign, float lineWidth);

    public E_HALIGN getHorAlign()
    {
        return horAlign;
    }

    public E_VALIGN getVerAlign()
    {
        return verAlign;
    }

    public string getText()
    {
        return text;
    }

    public float getLineWidth()
    {
        return lineWidth;
    }

    public void setHorAlign(E_HALIGN _horAlign)
    {
        setTextEx(text, _horAlign, verAlign, lineWidth);
    }

    public void setVerAlign(E_VALIGN _verAlign)
    {
        setTextEx(text, horAlign, _verAlign, lineWidth);
    }

    public void setText(string _text)
    {
        setTextEx(_text, horAlign, verAlign, lineWidth);
    }

    public void setLineWidth(float _lineWidth)
    {
        setTextEx(text, horAlign, verAlign, _lineWidth);
    }
     
    public CFont getFont()
    {
        return font;
    }
            
    /// <summary>
    /// Stores the new settings before anything else, so they take effect even when null is returned
    /// for empty text. Otherwise it returns one entry for each character of the laid-out lines,
    /// with newline characters left out.
    /// </summary>
    protected LinkedList<SCharLocate> locateChars(string _text, E_HALIGN _horAlign, E_VALIGN _verAlign, float _lineWidth)
    {
        // Releases the previous text with the same trailing space that was added when it was
        // marked.
        if (text != null && text.Length > 0)
        {
            getFont().unuseChars(text + " ");
        }
        horAlign = _horAlign;
        verAlign = _verAlign;
        text = _text;
        lineWidth = _lineWidth;

        if (text != null)
        {
            if (text.Length <= 0)
            {
                return null;
            }
        }
        getFont().useChars(text + " ");

        string _locateText = text;
        // Wrapping runs before Hebrew reordering, so each wrapped line is reversed on its own.
        if (lineWidth > 0)
        {
            _locateText = devString(_locateText, lineWidth);
        }
        if (isHebrew(_locateText))
        {
            _locateText = toHebrew(_locateText);
        }
        LinkedList<string> _lines = devLines(_locateText);
        LinkedList<float> _lineWidths = new LinkedList<float>();
        float _maxLineWidth = 0;
        LinkedListNode<string> _enumerator = _lines.First;
        while (_enumerator != null)
        {
            _lineWidths.AddLast(getStringWidth(_enumerator.Value));
            if (_lineWidths.Last.Value > _maxLineWidth)
            {
                _maxLineWidth = _lineWidths.Last.Value;
            }
            _enumerator = _enumerator.Next;
        }
        LinkedList<SCharLocate> _chars = new LinkedList<SCharLocate>();

		// Y starts at the top of the block: TOP keeps 0, MIDDLE uses half the block height and
		// BOTTOM the full height, and each line then moves down by the font height. For example, 3
		// lines of height 20 with MIDDLE give line y values of 30, 10 and -10.
		float x;
        float _y = 0;
        if (verAlign == E_VALIGN.BOTTOM)
        {
            _y += _lines.Count * font.getHeight();
        }
        else if (verAlign == E_VALIGN.MIDDLE)
        {
            _y += _lines.Count * font.getHeight() / 2;
        }
        _enumerator = _lines.First;
        LinkedListNode<float> _enumeratorWidth = _lineWidths.First;
        while (_enumerator != null)
        {
            x = calcLineStart(horAlign, _enumeratorWidth.Value, _maxLineWidth);
            int _i = 0;
            while (_i < _enumerator.Value.Length)
            {
                CChar _ch = font.getChar(_enumerator.Value[_i]);
                // The pen x plus the glyph's own offsets; the pen then advances by the glyph's
                // real width, so the offsets don't change the spacing.
                _chars.AddLast(new SCharLocate(_ch, new Vector2(x + _ch.getDeltaX(), _y + _ch.getDeltaY())));
                x += _ch.getRealWidth();

                ++_i;
            }
            _y -= font.getHeight();
            _enumerator = _enumerator.Next;
            _enumeratorWidth = _enumeratorWidth.Next;
        }

        return _chars;
    }

    /// <summary>
    /// Code points in the Unicode Hebrew block: the letters, the ligature range, and the point and
    /// cantillation marks from 1425 to 1476 decimal.
    /// </summary>
    private bool isHebrew(char c)
    {
        if ((c >= '\u05d0')
            && (c <= '\u05ea')
            || (c >= '\u05f0')
            && (c <= '\u05f2')
            || (c >= 1456)
            && (c <= 1476)
            || (c >= 1425)
            && (c <= 1455))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// True if any character is Hebrew; toHebrew() is then applied to the whole text.
    /// </summary>
    private bool isHebrew(string str)
    {
        int i = 0;
        while (i < str.Length)
        {
            if (isHebrew(str[i]))
            {
                return true;
            }
            ++i;
        }
        return false;
    }

    /// <summary>
    /// Spaces and these punctuation marks form runs of their own in devLinesByHebrew(), so they
    /// stay unreversed between Hebrew runs and other runs.
    /// </summary>
    private bool isPunct(char c)
    {
        switch (c)
        {
            case ' ':
            case ',':
            case '.':
            case ':':
            case ';':
            case '?':
            case '!':
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// The width of the widest newline-separated segment, found by summing real glyph widths; empty
    /// input gives 0.
    /// </summary>
    private float getStringWidth(string str)
    {
        LinkedList<float> _lineWidths = new LinkedList<float>();
        float _maxLineWidth = 0;
        int i = 0;
        while (i < str.Length)
        {
            if (str[i] == '\n')
            {
                _lineWidths.AddLast(_maxLineWidth);
                _maxLineWidth = 0;
            }
            else
            {
                _maxLineWidth += font.getChar(str[i]).getRealWidth();
            }
            ++i;
        }
        _lineWidths.AddLast(_maxLineWidth);
        _maxLineWidth = 0;
        LinkedListNode<float> _enumerator = _lineWidths.First;
        while (_enumerator != null)
        {
            if (_enumerator.Value > _maxLineWidth)
            {
                _maxLineWidth = _enumerator.Value;
            }
            _enumerator = _enumerator.Next;
        }

        return _maxLineWidth;
    }
    
    /// <summary>
    /// Returns where a line starts so the block is anchored at x = 0: LEFT lines start there, RIGHT
    /// lines end there, and MIDDLE lines are centred on it. Middle example: a maximum of 100 and a
    /// line of 60 give -50 + 20 = -30, the same as -60/2.
    /// </summary>
    private float calcLineStart(E_HALIGN align, float lineWidth, float maxLineWidth)
    {
        if (align == E_HALIGN.LEFT)
        {
            return 0;
        }
        else if (align == E_HALIGN.MIDDLE)
        {
            return -maxLineWidth / 2 + (maxLineWidth - lineWidth) / 2;
        }
        else
        {
            return -lineWidth; ;
        }
    }

    /// <summary>
    /// Splits on the marker and keeps empty pieces: with marker ',' the string "a,,b" gives "a",
    /// "", "b". A trailing marker or an empty string adds a final empty entry, so the result is
    /// never empty.
    /// </summary>
    private LinkedList<string> devLines(string str, char marker)
    {
        int _prevI = -1;
        LinkedList<string> _lines = new LinkedList<string>();

        int i = 0;
        while (i < str.Length)
        {
            if (str[i] == marker)
            {
                _lines.AddLast(str.Substring(_prevI + 1, i - 1 - _prevI));
                _prevI = i;
            }
            ++i;
        }

        if (str.Length == 0 || str[str.Length - 1] == marker)
        {
            _lines.AddLast(string.Empty);
        }
        else
        {
            _lines.AddLast(str.Substring(_prevI + 1, str.Length - 1 - _prevI));
        }

        return _lines;
    }

    private LinkedList<string> devLines(string str)
    {
        return devLines(str, '\n');
    }

    /// <summary>
    /// Cuts a line into runs of one class each: Hebrew (0), space or punctuation (1), or anything
    /// else (3). With H standing for Hebrew letters, "ab HH!" gives "ab", " ", "HH", "!". The line
    /// must not be empty; toHebrew() calls this only for non-empty lines.
    /// </summary>
    private LinkedList<string> devLinesByHebrew(string str)
    {
        int _prevI = -1;
        byte _prevType = 0;
        byte _indexIType = 0;
        LinkedList<string> _strs = new LinkedList<string>();

        int i = 0;
        while (i < str.Length)
        {
            if (isHebrew(str[i]))
            {
                _indexIType = 0;
            }
            else if (isPunct(str[i]))
            {
                _indexIType = 1;
            }
            else
            {
                _indexIType = 3;
            }
            if (_prevI < 0)
            {
                _prevI = i;
                _prevType = _indexIType;
            }
            else if (_prevType != _indexIType)
            {
                _strs.AddLast(str.Substring(_prevI, i - _prevI));
                _prevI = i;
                _prevType = _indexIType;
            }
            ++i;
        }

        _strs.AddLast(str.Substring(_prevI, str.Length - _prevI));

        return _strs;
    }

    /// <summary>
    /// For each line, emits the runs from last to first and reverses the characters inside Hebrew
    /// runs only, so Latin words and digits keep their reading order. With H1 and H2 standing for
    /// Hebrew letters, the runs "ab", " ", "H1H2" become "H2H1 ab".
    /// </summary>
    public string toHebrew(string str)
    {
        LinkedList<string> _strs = new LinkedList<string>();
        string _strReverse;

        LinkedList<string> _lines = devLines(str);
        LinkedListNode<string> _linesEnumerator = _lines.First;
        while (_linesEnumerator != null)
        {
            if (_linesEnumerator.Value.Length > 0)
            {
                LinkedList<string> _hebrewStrs = devLinesByHebrew(_linesEnumerator.Value);
                LinkedListNode<string> _hebrewStrsEnumerator = _hebrewStrs.Last;
                _strReverse = string.Empty;
                while (_hebrewStrsEnumerator != null)
                {
                    if (_hebrewStrsEnumerator.Value.Length > 0)
                    {
                        if (isHebrew(_hebrewStrsEnumerator.Value))
                        {
                            char[] _chs = _hebrewStrsEnumerator.Value.ToCharArray();
                            Array.Reverse(_chs);
                            _strReverse += new string(_chs);
                        }
                        else
                        {
                            _strReverse += _hebrewStrsEnumerator.Value;
                        }
                    }
                    _hebrewStrsEnumerator = _hebrewStrsEnumerator.Previous;
                }
                _strs.AddLast(_strReverse);
            }
            else
            {
                _strs.AddLast(_linesEnumerator.Value);
            }
            _linesEnumerator = _linesEnumerator.Next;
        }
        // Puts a newline before every line except the first, whether empty or not, so the input's
        // line count is preserved.
        _linesEnumerator = _strs.First;
        _strReverse = string.Empty;
        while (_linesEnumerator != null)
        {
            if (_linesEnumerator.Value.Length > 0)
            {
                if (_linesEnumerator != _strs.First)
                {
                    _strReverse += "\n";
                }
                _strReverse += _linesEnumerator.Value;
            }
            else if (_linesEnumerator != _strs.First)
            {
                _strReverse += "\n";
            }

            _linesEnumerator = _linesEnumerator.Next;
        }

        return _strReverse;
    }

    /// <summary>
    /// Greedy word wrap: splits on spaces and starts a new line when the running width plus the
    /// next word reaches maxWidth, unless nothing has been written yet. Spaces don't count toward
    /// the width. Example with maxWidth 100 and words 40, 50 and 30 wide: 40 + 50 = 90, so the
    /// first two share a line; 90 + 30 = 120, so the third starts a new line with width 30. A word
    /// wider than maxWidth ends up on a line of its own.
    /// </summary>
    private string devString(string str, float maxWidth)
    {
        LinkedList<string> _strs = devLines(str, ' ');
        str = string.Empty;
        float _lineLength = 0;
		float _wordLength;
        LinkedListNode<string> _enumerator = _strs.First;
        while (_enumerator != null)
        {
            _wordLength = getStringWidth(_enumerator.Value);
            if (_lineLength + _wordLength >= maxWidth && str.Length > 0)
            {
                _lineLength = _wordLength;
                str += "\n";
            }
            else
            {
                _lineLength += _wordLength;
                if (str.Length > 0 && str[str.Length - 1] != '\n')
                {
                    str += " ";
                }
            }
            str += _enumerator.Value;
            _enumerator = _enumerator.Next;
        }

        return str;
    } 
}
