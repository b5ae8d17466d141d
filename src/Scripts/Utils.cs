/*
 * Helpers for colour from hex, for converting between world and screen positions through IGraphics
 * position preparation, for rounding up to a power of two, and for length-prefixed byte arrays.
 */
using System.IO;
using UnityEngine;

public static class Utils
{
    public static Color hexToColor(int hex)
    {
        // Reads 0xRRGGBB with alpha fixed at 1; for example 0xFF8000 gives (1, 0.502, 0, 1), and
        // bits above the low 24 are ignored.
        return new Color(((hex >> 16) & 0xff) / 255.0f, ((hex >> 8) & 0xff) / 255.0f, (hex & 0xff) / 255.0f, 1.0f);
    }

    public static void clearGuiSkin()
    {
        GUI.skin.GetStyle("Label").normal.textColor = Color.white;
    }

    public static Vector2 toScreenCoords(Camera camera, IGraphics graphics, Vector3 posite)
    {
        Vector3 screen = camera.WorldToScreenPoint(graphics.preparePosite(posite));
        return new Vector2(screen.x, screen.y);
    }

    public static Vector3 fromScreenCoords(Camera camera, IGraphics graphics, Vector2 posite)
    {
        Vector2 deprepared = graphics.depreparePosite(camera.ScreenToWorldPoint(new Vector3(posite.x, posite.y, 0)));
        return new Vector3(deprepared.x, deprepared.y, 0);
    }

    public static Vector2 toSelfScreen(Camera camera, IGraphics graphics, Vector3 posite)
    {
        Vector2 screen = toScreenCoords(camera, graphics, posite);
        // Scales real screen pixels to Render's size; for example x 384 on a 768-wide screen with
        // a Render width of 480 gives 240.
        return new Vector2(screen.x * Render.getWidth() / Screen.width, screen.y * Render.getHeight() / Screen.height);
    }

    public static Vector3 fromSelfScreen(Camera camera, IGraphics graphics, Vector2 posite)
    {
        return fromScreenCoords(camera, graphics, new Vector2(posite.x * Screen.width / Render.getWidth(), posite.y * Screen.height / Render.getHeight()));
    }

    /// <summary>
    /// Returns the smallest power of two that is at least n: 5 gives 8, 8 gives 8, and any n of 1
    /// or less gives 1.
    /// </summary>
    public static int calcMultiply2(int n)
    {
        int result = 1;
        while (result < n)
        {
            result *= 2;
        }
        return result;
    }

    public static bool isValidStr(string str)
    {
        return !string.IsNullOrEmpty(str);
    }

    public static void writeArray(BinaryWriter writer, byte[] array)
    {
        // The int32 length written first is what readByteArray reads back to know how many bytes
        // follow.
        writer.Write(array.Length);
        writer.Write(array);
    }

    public static byte[] readByteArray(BinaryReader reader)
    {
        return reader.ReadBytes(reader.ReadInt32());
    }
}
