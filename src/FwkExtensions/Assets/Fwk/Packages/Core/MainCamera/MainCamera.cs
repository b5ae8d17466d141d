/*
 * Wraps Camera.main as a 2D orthographic camera whose position is kept in static fields. init sets
 * it up once: it attaches a ComRenderRelation, centres the camera on the render area and sets zoom
 * through setScale. release removes that component and changes the clear mode. Position setters
 * store the exact floats but move the transform to whole-number coordinates, and the conversion
 * helpers forward to Utils with Camera.main.
 */
using UnityEngine;


public static class MainCamera
{
    /// <summary>
    /// Run this before the position setters, which place the transform at cameraZ as set here. With
    /// far at 10000, cameraZ becomes -9000. setScale(1) makes orthographicSize equal to Render's
    /// half height.
    /// </summary>
    public static void init ( float depth )
    {
        // add component
        renderRel = Camera.main.gameObject.AddComponent<ComRenderRelation>();
        Camera.main.orthographic = true;
        RenderSettings.ambientLight = new Color( 1.0f, 1.0f, 1.0f, 1.0f );
        setScale( 1.0f );
        Camera.main.far = 10000.0f;
        cameraZ = -Camera.main.far * 0.9f;
        Camera.main.depth = depth;
        Camera.main.clearFlags = CameraClearFlags.Color;

        // Centres the camera on the render area; a 600 by 800 area puts it at (300, 400, -9000).
        realCameraPosite = new Vector2( Render.getHalfWidth(), Render.getHalfHeight() );
        Camera.main.transform.position = new Vector3( realCameraPosite.x, realCameraPosite.y, cameraZ );
        Camera.main.orthographicSize = Render.getHalfHeight();

    }

    public static void release ()
    {
        // DestroyImmediate removes the component at once; renderRel is then nulled, so
        // getRenderRelation returns null after release.
        Object.DestroyImmediate( renderRel );
        Camera.main.clearFlags = CameraClearFlags.SolidColor;
        renderRel = null;
    }

    public static void setColor ( Color color )
    {
        Camera.main.backgroundColor = color;
    }

    /// <summary>
    /// Returns the stored floats, not the truncated values applied to the transform.
    /// </summary>
    public static Vector2 getPosite2 ()
    {
        return new Vector2( realCameraPosite.x, realCameraPosite.y );
    }

    public static float getPositeX ()
    {
        return realCameraPosite.x;
    }

    public static float getPositeY ()
    {
        return realCameraPosite.y;
    }

    public static float getPositeZ ()
    {
        return cameraZ;
    }

    public static void setPositeX ( float posX )
    {
        realCameraPosite.x = posX;
        // The int casts truncate toward zero, so 10.7 becomes 10 and -3.5 becomes -3 on the
        // transform, while realCameraPosite keeps the exact value.
        Camera.main.transform.position = new Vector3( (int)realCameraPosite.x, (int)realCameraPosite.y, (int)cameraZ );
    }

    public static void setPositeY ( float posY )
    {
        realCameraPosite.y = posY;
        Camera.main.transform.position = new Vector3( (int)realCameraPosite.x, (int)realCameraPosite.y, (int)cameraZ );
    }

    public static void setPosite2 ( Vector2 posite )
    {
        realCameraPosite.x = posite.x;
        realCameraPosite.y = posite.y;
        Camera.main.transform.position = new Vector3( (int)realCameraPosite.x, (int)realCameraPosite.y, (int)cameraZ );
    }

    public static void setPosite2 ( float posX, float posY )
    {
        realCameraPosite.x = posX;
        realCameraPosite.y = posY;
        Camera.main.transform.position = new Vector3( (int)realCameraPosite.x, (int)realCameraPosite.y, (int)cameraZ );
    }

    public static Camera getCamera ()
    {
        return Camera.main;
    }

    public static void setClearColor ( Color color )
    {
        Camera.main.backgroundColor = color;
    }

    public static Color getClearColor ()
    {
        return Camera.main.backgroundColor;
    }

    ///  recalc some coordinates from screen space to MainCamera with graphics
    public static Vector3 fromScreenCoords ( IGraphics graphics, Vector2 posite )
    {
        return Utils.fromScreenCoords( Camera.main, graphics, posite );
    }

    public static Vector3 fromSelfScreen ( IGraphics graphics, Vector2 posite )
    {
        return Utils.fromSelfScreen( Camera.main, graphics, posite );
    }

    ///  recalc some coordinates to screen space from MainCamera with graphics
    public static Vector2 toScreenCoords ( IGraphics graphics, Vector3 posite )
    {
        return Utils.toScreenCoords( Camera.main, graphics, posite );
    }

    public static Vector2 toSelfScreen ( IGraphics graphics, Vector3 posite )
    {
        return Utils.toSelfScreen( Camera.main, graphics, posite );
    }

    public static float getScale ()
    {
        return scale;
    }

    public static void setScale ( float _scale )
    {
        scale = _scale;
        // A larger scale gives a smaller orthographic size, which zooms in: a half height of 400
        // at scale 2 gives 200. Scale must be non-zero.
        Camera.main.orthographicSize = Render.getHalfHeight() / scale;
    }

    public static ComRenderRelation getRenderRelation()
    {
        return renderRel;
    }

    /////////
    // private
    /////////
    static Vector2  realCameraPosite;
    /// <summary>
    /// Set only by init; every position setter writes it, truncated, into the transform's z.
    /// </summary>
    static float    cameraZ;
    static float    scale;
    static ComRenderRelation renderRel;
}
