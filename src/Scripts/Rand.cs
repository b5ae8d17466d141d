/*
 * Shares one System.Random, seeded at class load, for booleans, bounded integers and ranged
 * floats.
 */
using System;

public static class Rand
{

    private static System.Random rnd;

    static Rand()
    {

        rnd = new System.Random();
    }

    public static Boolean getBool()
    {
        return getUInt() % 2 == 0;
    }

    public static int getUInt()
    {
        return rnd.Next();
    }

    public static int getUInt(int limit)
    {
        // Next() giving 17 with limit 5 yields 2.
        return getUInt() % limit;
    }

    public static float getFloat(float minVal, float maxVal)
    {
        return (float)(minVal + rnd.NextDouble() * (maxVal - minVal));
    }
}
