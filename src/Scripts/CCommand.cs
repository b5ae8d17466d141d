/*
 * Splits a command line at whitespace and drops empty words; the first word is the command name,
 * which isEqual matches case-insensitively.
 */
using System;

public class CCommand
{
    private string[] words;

    public CCommand(string commandLine)
    {
        words = commandLine.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
    }

    public bool isEqual(string name)
    {
        return words.Length > 0 && string.Equals(words[0], name, StringComparison.OrdinalIgnoreCase);
    }

    public int getCount()
    {
        return words.Length;
    }

    public string get(int index)
    {
        return words[index];
    }
}
