/*
 * Caches the drawable width and height once by orientation, exposes them plain, halved and divided
 * by MainCamera.getScale, and draws lines, rectangles and ellipses with immediate-mode GL. init
 * must run before any getter, because width and height stay 0 until it does. Each draw call first
 * asks Fwk's material manager to prepare the colour, then sends its vertices inside one
 * GL.Begin/GL.End pair.
 */
using UnityEngine;

public static class Render
{

    /// <summary>
    /// Oriented size set by init: width is the short side in vertical mode and the long side
    /// otherwise.
    /// </summary>
    private static float width, height;
    private static float deviceWidth, deviceHeight;

    public static void init()
    {

        if (Config.isVertecalOrientation())
        {

            // Min/max makes the result independent of how Screen reports rotation: 1280x720 and
            // 720x1280 both give width 720, height 1280.
            width = Mathf.Min(Screen.width, Screen.height);
            height = Mathf.Max(Screen.width, Screen.height);

            if (Platform.getCurrent() == E_PLATFORM.ANDROID)
            {

                // On Android some exact sizes are replaced by others. The comparisons are exact,
                // which works because Screen sizes are integers that convert to float without
                // rounding.
                if (width == 752.0f) { width = 800.0f; }
                if (height == 1232.0f) { height = 1280.0f; }

                // Exactly 720x1280 takes this empty branch, so it stays unchanged and skips the
                // two remaps below.
                if (width == 720.0f && height == 1280.0f)
                {

                }
                else if (
                    ((width == 720.0f || width == 636.0f) && (height == 1280.0f || height == 1196.0f))
                    || ((height == 720.0f || height == 636.0f) && (width == 1280.0f || width == 1196.0f)))
                {

                    // Traced: 636x1280 becomes 720x1196, 636x1196 becomes 720x1196, and 720x1196
                    // stays as it is.
                    if (width == 636.0f) { width = 720.0f; }
                    if (height == 1280.0f) { height = 1196.0f; }
                }
                else if (
                    ((width == 720.0f || width == 624.0f) && (height == 1280.0f || height == 1184.0f))
                    || ((height == 720.0f || height == 624.0f) && (width == 1280.0f || width == 1184.0f)))
                {

                    // Reached only when the previous branch did not match: 624x1184 becomes
                    // 720x1184, and 624x1280 also becomes 720x1184.
                    if (width == 624.0f) { width = 720.0f; }
                    if (height == 1280.0f) { height = 1184.0f; }
                }

                // Applied after the branches above and independently of them, so 580x1024 ends as
                // 600x1004.
                if (width == 580.0f) { width = 600.0f; }
                if (height == 1024.0f) { height = 1004.0f; }
            }
        }
        else
        {

            // Landscape takes the long side as width.
            width = Mathf.Max(Screen.width, Screen.height);
            height = Mathf.Min(Screen.width, Screen.height);

            if (Platform.getCurrent() == E_PLATFORM.ANDROID)
            {

                if (width == 1232.0f) { width = 1280.0f; }
                if (height == 800.0f) { height = 752.0f; }

                // Exactly 1280x720 stays unchanged, while 1280x636 and 1196x636 both end as
                // 1196x720.
                if (height == 720.0f && width == 1280.0f)
                {

                }
                else if (
                    ((width == 720.0f || width == 636.0f) && (height == 1280.0f || height == 1196.0f))
                    || ((height == 720.0f || height == 636.0f) && (width == 1280.0f || width == 1196.0f)))
                {

                    if (width == 1280.0f) { width = 1196.0f; }
                    if (height == 636.0f) { height = 720.0f; }
                }

                // Independent of the branch above: 1004x600 ends as 1024x580.
                if (width == 1004.0f) { width = 1024.0f; }
                if (height == 600.0f) { height = 580.0f; }
            }
        }
    }

    public static float getWidth()
    {

        return width;
    }

    public static float getHeight()
    {

        return height;
    }

    public static float getHalfWidth()
    {

        return width / 2.0f;
    }

    public static float getHalfHeight()
    {

        return height / 2.0f;
    }

    public static float getSclWidth()
    {

        // Divides by the camera's current scale on every call, so results follow scale changes:
        // width 720 at scale 2 gives 360 here and 180 from getSclHalfWidth.
        return width / MainCamera.getScale();
    }

    public static float getSclHeight()
    {

        return height / MainCamera.getScale();
    }

    public static float getSclHalfWidth()
    {

        return width * 0.5f / MainCamera.getScale();
    }

    public static float getSclHalfHeight()
    {

        return height * 0.5f / MainCamera.getScale();
    }

    public static void drawLine(Vector2 start, Vector2 end, Color col, float depth = 0.0f)
    {

        Fwk.getMatMgr().preparePrimitive(col);
        GL.Begin(GL.LINES);
        GL.Vertex3(start.x, start.y, depth);
        GL.Vertex3(end.x, end.y, depth);
        GL.End();
    }

    public static void drawRect(CRect rec, Color col, float depth = 0.0f)
    {

        Fwk.getMatMgr().preparePrimitive(col);
        GL.Begin(GL.LINES);

        // GL.LINES takes vertices in pairs, so each corner is sent twice to close the four edges.
        GL.Vertex3(rec.x, rec.y, depth);
        GL.Vertex3(rec.x + rec.width, rec.y, depth);

        GL.Vertex3(rec.x + rec.width, rec.y, depth);
        GL.Vertex3(rec.x + rec.width, rec.y + rec.height, depth);

        GL.Vertex3(rec.x + rec.width, rec.y + rec.height, depth);
        GL.Vertex3(rec.x, rec.y + rec.height, depth);

        GL.Vertex3(rec.x, rec.y + rec.height, depth);
        GL.Vertex3(rec.x, rec.y, depth);
        GL.End();
    }

    public static void fillRect(CRect rec, Color col, float depth = 0.0f)
    {

        Fwk.getMatMgr().preparePrimitive(col);
        GL.Begin(GL.TRIANGLES);

        // Two triangles that share the diagonal from (x, y) to (x + width, y + height) cover the
        // rectangle.
        GL.Vertex3(rec.x, rec.y, depth);
        GL.Vertex3(rec.x, rec.y + rec.height, depth);
        GL.Vertex3(rec.x + rec.width, rec.y + rec.height, depth);
        GL.Vertex3(rec.x, rec.y, depth);
        GL.Vertex3(rec.x + rec.width, rec.y + rec.height, depth);
        GL.Vertex3(rec.x + rec.width, rec.y, depth);
        GL.End();
    }

    public static void drawCircle(Vector2 centerPos, float rad, Color col, float depth = 0.0f)
    {

        drawEllipse(centerPos, rad, rad, col, depth);
    }

    public static void drawEllipse(Vector2 centerPos, float radX, float radY, Color col, float depth = 0.0f)
    {

        Fwk.getMatMgr().preparePrimitive(col);
        GL.Begin(GL.LINES);

        // Starting point at angle 0, which is (center.x + radX, center.y).
        Vector2 prePos = new Vector2(centerPos.x + radX * Mathf.Cos(0.0f), centerPos.y + radY * Mathf.Sin(0.0f));
        Vector2 curPos;

        // Steps of π/10 give up to 20 segments. Each step sends the new point and the previous one
        // as one line pair.
        for (float a = Mathf.PI / 10.0f; a <= Mathf.PI * 2.0f; a += Mathf.PI / 10.0f)
        {
            curPos = new Vector2(centerPos.x + radX * Mathf.Cos(a), centerPos.y + radY * Mathf.Sin(a));
            GL.Vertex3(curPos.x, curPos.y, depth);
            GL.Vertex3(prePos.x, prePos.y, depth);
            prePos = curPos;
        }

        // Closes the outline back to angle 0, whatever last angle the float accumulation let the
        // loop reach.
        curPos = new Vector2(centerPos.x + radX * Mathf.Cos(0.0f), centerPos.y + radY * Mathf.Sin(0.0f));
        GL.Vertex3(curPos.x, curPos.y, depth);
        GL.Vertex3(prePos.x, prePos.y, depth);
        GL.End();
    }
}
