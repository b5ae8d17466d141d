/*
 * Converts a sprite frame (a set of source rectangles cut from one texture, each with its own
 * offset and transform) into a Unity mesh. Each rectangle gets an n×n grid of vertices, matching
 * texture coordinates and two triangles per grid cell, all packed into shared arrays. buildNxN
 * drives the work: setNxNVertex places each vertex for the global transform, and setNxNTexCoords
 * fills the UV for one transform that combines the global and per-rectangle ones. The arrays must
 * go to the mesh in the order vertices, uv, triangles, and normals and bounds are recalculated
 * last.
 */
using UnityEngine;

/// Формирует сетку из полигонов, как square
public static class MeshBuilder
{
    /// <summary>
    /// Builds one quad per source rectangle: n = 2 gives a 2×2 vertex grid, which is four corners
    /// and two triangles per rectangle, with no global transform.
    /// </summary>
    public static void build( Mesh msh, CTexture tex, CFrame frame )
    {
        buildNxN(msh, tex, frame, 2, E_TRANSFORM.NONE);
    }

    /// <summary>
    /// n is the vertex count along each side of a rectangle's grid, so each side has n - 1 cells; n
    /// must be at least 2, because the coordinate math divides by n - 1.
    /// </summary>
    public static void buildNxN( Mesh msh, CTexture tex, CFrame frame, int n )
    {
        buildNxN(msh, tex, frame, n, E_TRANSFORM.NONE);
    }
    
    /// <summary>
    /// Fills msh in three passes over the same index layout: positions, then UVs, then triangle
    /// indices. Rectangle i owns vertices i*n*n through i*n*n + n*n - 1, so every pass uses the
    /// same base offset.
    /// </summary>
    public static void buildNxN( Mesh msh, CTexture tex, CFrame frame, int n, E_TRANSFORM globalTrans )
    {
        // Clearing first drops the old triangles and UVs, so Unity does not check them against a
        // vertex array of a different size when the new vertices are assigned.
        msh.Clear();        

        // sources, posites and transes are indexed in parallel by rectangle, so any length
        // mismatch is rejected before anything is written.
        if(frame.sources.Length != frame.posites.Length || frame.sources.Length != frame.transes.Length)
            throw new System.Exception("Error sprite frame indexes");

        int i,j,k;

        // Vertex (i, j, k) is stored at i*n*n + j*n + k, with j stepping along x and k along y.
        // For example, n = 3, i = 1, j = 2, k = 0 gives index 9 + 6 + 0 = 15.
        var vrts = new Vector3[n * n * frame.sources.Length];

        for(i = 0; i < frame.sources.Length; ++i)
        {
            for(j = 0; j < n; ++j)
            {
                for(k = 0; k < n; ++k)
                {
                    // The per-rectangle transform decides whether the rectangle's width or its
                    // height lies along x. The global transform selects the placement formula.
                    setNxNVertex(ref vrts, ref frame.sources, ref frame.centerPosite, ref frame.posites, 
                        n, i, j, k, globalTrans, frame.transes[i]);
                }
            }
        }

        // применяем
        msh.vertices = vrts;
        vrts = null;

        // Unity needs the uv array to be the same length as the vertex array, so it uses the same
        // n*n-per-rectangle size and layout.
        var el = new Vector2[n * n * frame.sources.Length];
        for(i = 0; i < frame.sources.Length; ++i)
        {
            for(j = 0; j < n; ++j)
            {
                for(k = 0; k < n; ++k)
                {
                    // На уровне глоб. трансформации если обычная трансф.
                    if(globalTrans == E_TRANSFORM.NONE)
                    {
                        // With no global transform, the rectangle's own transform is applied to
                        // its UVs unchanged.
                        setNxNTexCoords(ref el, ref frame.sources, ref tex, n, i, j, k, frame.transes[i]);
                        // The blocks below each turn a (global, per-rectangle) pair into one
                        // transform. Per-rectangle NONE passes the global one through. Global
                        // MIRROR with MIRROR gives NONE, because the two reflections cancel, and
                        // global ROT90 with MIRROR gives ROT270.
                        continue;
                    }

                    // Оперируем противоположными трансформациями
                    if(globalTrans == E_TRANSFORM.ROT90)
                    {
                        // при ROT90 на уровне глоб. трансформации
                        if(frame.transes[i] == E_TRANSFORM.NONE)
                            setNxNTexCoords(ref el, ref frame.sources, ref tex, n, i, j, k, E_TRANSFORM.ROT90);
                        // при ROT90 на уровне глоб. трансформации и трансф. MIRROR
                        else if(frame.transes[i] == E_TRANSFORM.MIRROR)
                            setNxNTexCoords(ref el, ref frame.sources, ref tex, n, i, j, k, E_TRANSFORM.ROT270);
                        // при ROT90 на уровне глоб. трансформации и трансф. MIRROR_ROT180
                        else if(frame.transes[i] == E_TRANSFORM.MIRROR_ROT180)
                            setNxNTexCoords(ref el, ref frame.sources, ref tex, n, i, j, k, E_TRANSFORM.MIRROR_ROT270);
                        continue;
                    }

                    // Оперируем противоположными трансформациями
                    if(globalTrans == E_TRANSFORM.ROT270)
                    {
                        // при ROT270 на уровне глоб. трансформации
                        if(frame.transes[i] == E_TRANSFORM.NONE)
                            setNxNTexCoords(ref el, ref frame.sources, ref tex, n, i, j, k, E_TRANSFORM.ROT270);
                        continue;
                    }

                    // Оперируем противоположными трансформациями
                    if(globalTrans == E_TRANSFORM.ROT180)
                    {
                        // при ROT180 на уровне глоб. трансформации
                        if(frame.transes[i] == E_TRANSFORM.NONE)
                            setNxNTexCoords(ref el, ref frame.sources, ref tex, n, i, j, k, E_TRANSFORM.ROT180);
                        // при ROT180 на уровне глоб. трансформации и трансф. MIRROR
                        else if(frame.transes[i] == E_TRANSFORM.MIRROR)
                            setNxNTexCoords(ref el, ref frame.sources, ref tex, n, i, j, k, E_TRANSFORM.MIRROR_ROT180);
                        continue;
                    }

                    // Оперируем противоположными трансформациями
                    if(globalTrans == E_TRANSFORM.MIRROR)
                    {
                        // при MIRROR на уровне глоб. трансформации
                        if(frame.transes[i] == E_TRANSFORM.NONE)
                            setNxNTexCoords(ref el, ref frame.sources, ref tex, n, i, j, k, E_TRANSFORM.MIRROR);
                        // при MIRROR на уровне глоб. трансформации и трансф. MIRROR
                        else if(frame.transes[i] == E_TRANSFORM.MIRROR)
                            setNxNTexCoords(ref el, ref frame.sources, ref tex, n, i, j, k, E_TRANSFORM.NONE);
                        // при MIRROR на уровне глоб. трансформации и трансф. ROT180
                        else if(frame.transes[i] == E_TRANSFORM.ROT180)
                            setNxNTexCoords(ref el, ref frame.sources, ref tex, n, i, j, k, E_TRANSFORM.MIRROR_ROT180);
                        // при MIRROR на уровне глоб. трансформации и трансф. MIRROR_ROT180
                        else if(frame.transes[i] == E_TRANSFORM.MIRROR_ROT180)
                            setNxNTexCoords(ref el, ref frame.sources, ref tex, n, i, j, k, E_TRANSFORM.ROT180);
                        continue;
                    }

                    // Оперируем противоположными трансформациями
                    if(globalTrans == E_TRANSFORM.MIRROR_ROT90)
                    {
                        // при MIRROR_ROT90 на уровне глоб. трансформации
                        if(frame.transes[i] == E_TRANSFORM.NONE)
                            setNxNTexCoords(ref el, ref frame.sources, ref tex, n, i, j, k, E_TRANSFORM.MIRROR_ROT90);
                        // при MIRROR_ROT90 на уровне глоб. трансформации и трансф. MIRROR
                        else if(frame.transes[i] == E_TRANSFORM.MIRROR)
                            setNxNTexCoords(ref el, ref frame.sources, ref tex, n, i, j, k, E_TRANSFORM.ROT90);
                        continue;
                    }

                    // MIRROR_ROT180 applied over a rectangle already mirrored leaves only the
                    // ROT180 part.
                    if(globalTrans == E_TRANSFORM.MIRROR_ROT180)
                    {
                        // при MIRROR_ROT180 на уровне глоб. трансформации
                        if(frame.transes[i] == E_TRANSFORM.NONE)
                            setNxNTexCoords(ref el, ref frame.sources, ref tex, n, i, j, k, E_TRANSFORM.MIRROR_ROT180);
                        // при MIRROR_ROT180 на уровне глоб. трансформации и трансф. MIRROR
                        else if(frame.transes[i] == E_TRANSFORM.MIRROR)
                            setNxNTexCoords(ref el, ref frame.sources, ref tex, n, i, j, k, E_TRANSFORM.ROT180);
                        continue;
                    }

                    // MIRROR_ROT270 over a mirrored rectangle reduces to ROT270 in the same way.
                    if(globalTrans == E_TRANSFORM.MIRROR_ROT270)
                    {
                        // при MIRROR_ROT270 на уровне глоб. трансформации
                        if(frame.transes[i] == E_TRANSFORM.NONE)
                            setNxNTexCoords(ref el, ref frame.sources, ref tex, n, i, j, k, E_TRANSFORM.MIRROR_ROT270);
                        // при MIRROR_ROT270 на уровне глоб. трансформации и трансф. MIRROR
                        else if(frame.transes[i] == E_TRANSFORM.MIRROR)
                            setNxNTexCoords(ref el, ref frame.sources, ref tex, n, i, j, k, E_TRANSFORM.ROT270);
                        continue;
                    }
                    
                }
            }
        }

        // Применяем:        
        msh.uv = el;
        el = null;

        // Each of the (n-1)² cells per rectangle becomes two triangles of three indices, so n = 2
        // gives 6 indices per rectangle.
        var tr = new int[(n-1) * (n-1) * 2 * 3 * frame.sources.Length];
        for(i = 0; i < frame.sources.Length; ++i)
        {
            for(j = 0; j < n - 1; ++j)
            {
                for(k = 0; k < n - 1; ++k)
                {
                    // base = i*n*n + j*n + k is the cell's corner. base + 1 is the next k (along
                    // y) and base + n is the next j (along x). The cell splits into (base, base+1,
                    // base+n) and (base+1, base+1+n, base+n). For n = 2 and i = 0 this gives 0,1,2
                    // and 1,3,2.
                    tr[i * (n-1) * (n-1) * 6 + (j * (n-1) + k) * 6] = i * n * n + j * n + k;
                    tr[i * (n-1) * (n-1) * 6 + (j * (n-1) + k) * 6 + 1] = i * n * n + j * n + k + 1;
                    tr[i * (n-1) * (n-1) * 6 + (j * (n-1) + k) * 6 + 2] = i * n * n + j * n + k + n;
                    tr[i * (n-1) * (n-1) * 6 + (j * (n-1) + k) * 6 + 3] = i * n * n + j * n + k + 1;
                    tr[i * (n-1) * (n-1) * 6 + (j * (n-1) + k) * 6 + 4] = i * n * n + j * n + k + 1 + n;
                    tr[i * (n-1) * (n-1) * 6 + (j * (n-1) + k) * 6 + 5] = i * n * n + j * n + k + n;
                }
            }
        }

        // применяем
        msh.triangles = tr;
        tr = null;

        // Normals are derived from the triangles and bounds from the vertices, so both are
        // recalculated only after all arrays are assigned.
        msh.RecalculateNormals();
        msh.RecalculateBounds();
    }

    /// <summary>
    /// True for transforms that keep the rectangle's width along x. The other transforms swap the
    /// axes, so height lies along x.
    /// </summary>
    private static bool isHoriz(E_TRANSFORM trans)
    {                            
        return trans == E_TRANSFORM.NONE || trans == E_TRANSFORM.MIRROR || trans == E_TRANSFORM.ROT180 || trans == E_TRANSFORM.MIRROR_ROT180;
    }

    /// <summary>
    /// Writes one vertex. Positions are relative to frame.centerPosite and offset by posites[i],
    /// and z is always 0. Each global-transform block returns after writing, so at most one formula
    /// applies.
    /// </summary>
    private static void setNxNVertex( ref Vector3[] vrts, ref CRect[] sources, ref Vector2 centerPosite, ref Vector2[] posites, 
        int n, int i, int j, int k, E_TRANSFORM globalTrans, E_TRANSFORM trans )
    {
        // На уровне глоб. трансформации
        if(globalTrans == E_TRANSFORM.NONE)
        {
            // При обычной трансф.
            if(isHoriz(trans))
            {
                // Worked example: center (10, 20), offset (4, 6), width 8, height 12, n = 2.
                // Vertex j = 1, k = 0 gets x = -10 + 4 + 8 = 2 and y = -20 + 6 + 0 = -14.
                vrts[i * n * n + j * n + k].x =            - centerPosite.x + posites[i].x + sources[i].width * j / (n - 1);
                vrts[i * n * n + j * n + k].y =            - centerPosite.y + posites[i].y + sources[i].height * k / (n - 1); 
            }
            else
            {
                // Axes swapped: x spans the height and y spans the width, and y is raised by
                // height - width. With width 8 and height 12, y starts 4 units higher than in the
                // unswapped case.
                vrts[i * n * n + j * n + k].x =            - centerPosite.x + posites[i].x + sources[i].height * j / (n - 1);
                vrts[i * n * n + j * n + k].y = sources[i].height - sources[i].width - centerPosite.y + posites[i].y + sources[i].width * k / (n - 1); 
            }

            vrts[i * n * n + j * n + k].z = 0;
            return;
        }

        // На уровне глоб. трансформации MIRROR
        if(globalTrans == E_TRANSFORM.MIRROR)
        {
            // При обычной трансф.
            if(isHoriz(trans))
            {
                // The offset from the center is negated and shifted back by the width. With center
                // 10, offset 4 and width 8, x runs from -2 to 6 instead of NONE's -6 to 2, which
                // is a reflection across x = 0.
                vrts[i * n * n + j * n + k].x = -sources[i].width + centerPosite.x - posites[i].x + sources[i].width * j / (n - 1);
                vrts[i * n * n + j * n + k].y =             -centerPosite.y + posites[i].y + sources[i].height * k / (n - 1); 
            }
            else
            {
                vrts[i * n * n + j * n + k].x = -sources[i].height + centerPosite.x - posites[i].x + sources[i].height * j / (n - 1);
                vrts[i * n * n + j * n + k].y =  sources[i].height - sources[i].width - centerPosite.y + posites[i].y + sources[i].width * k / (n - 1); 
            }

            vrts[i * n * n + j * n + k].z = 0;
            return;
        }


        // На уровне глоб. трансформации ROT90
        if(globalTrans == E_TRANSFORM.ROT90)
        {
            // При обычной трансф.
            if(isHoriz(trans))
            {
                // The y offset becomes x, and the negated x offset minus the width becomes y. The
                // rectangle then spans its height along x and its width along y.
                vrts[i * n * n + j * n + k].x =   - centerPosite.y + posites[i].y + sources[i].height * j / (n - 1);
                vrts[i * n * n + j * n + k].y = - sources[i].width + centerPosite.x - posites[i].x + sources[i].width * k / (n - 1); 

                vrts[i * n * n + j * n + k].z = 0;
                return;
            }
        }

        // На уровне глоб. трансформации ROT270
        if(globalTrans == E_TRANSFORM.ROT270)
        {
            // При обычной трансф.
            if(isHoriz(trans))
            {
                // The negated y offset minus the height becomes x, and the plain x offset becomes
                // y, the opposite turn to ROT90.
                vrts[i * n * n + j * n + k].x =         - sources[i].height + centerPosite.y - posites[i].y + sources[i].height * j / (n - 1);
                vrts[i * n * n + j * n + k].y =                 - centerPosite.x + posites[i].x + sources[i].width * k / (n - 1); 

                vrts[i * n * n + j * n + k].z = 0;
                return;
            }
        }

        // На уровне глоб. трансформации ROT180
        if(globalTrans == E_TRANSFORM.ROT180)
        {
            // При обычной трансф.
            if(isHoriz(trans))
            {
                // Both offsets are negated and shifted by width and height, which reflects the
                // rectangle through the center point.
                vrts[i * n * n + j * n + k].x =                 - sources[i].width + centerPosite.x - posites[i].x + sources[i].width * j / (n - 1);
                vrts[i * n * n + j * n + k].y =                 - sources[i].height + centerPosite.y - posites[i].y + sources[i].height * k / (n - 1); 

                vrts[i * n * n + j * n + k].z = 0;
                return;
            }
        }

        // На уровне глоб. трансформации MIRROR_ROT180
        if(globalTrans == E_TRANSFORM.MIRROR_ROT180)
        {
            // При обычной трансф.
            if(isHoriz(trans))
            {
                // x matches NONE and only y is reflected, giving a vertical flip.
                vrts[i * n * n + j * n + k].x =                  - centerPosite.x + posites[i].x + sources[i].width * j / (n - 1);
                vrts[i * n * n + j * n + k].y =                 - sources[i].height + centerPosite.y - posites[i].y + sources[i].height * k / (n - 1); 

                vrts[i * n * n + j * n + k].z = 0;
                return;
            }
        }

        if(globalTrans == E_TRANSFORM.MIRROR_ROT90)
        {
            if(isHoriz(trans))
            {
                // The x and y offsets are swapped with no negation, which is a reflection across
                // the diagonal.
                vrts[i * n * n + j * n + k].x =                  - centerPosite.y + posites[i].y + sources[i].height * j / (n - 1);
                vrts[i * n * n + j * n + k].y =                  - centerPosite.x + posites[i].x + sources[i].width * k / (n - 1); 

                vrts[i * n * n + j * n + k].z = 0;
                return;
            }
        }

        // На уровне глоб. трансформации MIRROR_ROT270
        if(globalTrans == E_TRANSFORM.MIRROR_ROT270)
        {
            // При обычной трансф.
            if(isHoriz(trans))
            {                
                // The offsets are swapped and both negated, each shifted by the rectangle's size.
                vrts[i * n * n + j * n + k].x =         - sources[i].height + centerPosite.y - posites[i].y + sources[i].height * j / (n - 1);
                vrts[i * n * n + j * n + k].y =         - sources[i].width + centerPosite.x - posites[i].x + sources[i].width * k / (n - 1); 

                vrts[i * n * n + j * n + k].z = 0;
                return;
            }
        }
    }


    /// <summary>
    /// Writes the UV for vertex (i, j, k) under one combined transform. The 90/270 branches store
    /// at i*n*n + k*n + j, which transposes the grid so the texture's width follows the vertex's k
    /// axis. Other branches store at the normal index and reverse u, v or both.
    /// </summary>
    private static void setNxNTexCoords( ref Vector2[] texCrds, ref CRect[] sources, ref CTexture tex, 
        int n, int i, int j, int k, E_TRANSFORM trans )
    {
        // Использовать или нет смещение при построении вершин
        float biasV = 0;
        float biasH = 0;

        // Использовать или нет уменьшение общего размера текстуры
        float sizeV = 0;
        float sizeH = 0;
        
        // Коррецкия
        if(Platform.isAntiStretch())
        {
            // When Platform.isAntiStretch() is true, each denominator shrinks by one texel and v's
            // numerator moves by one. MIRROR also moves u's numerator by one.
            sizeV = -1;
            sizeH = -1;

            biasH = -1;

            if(trans == E_TRANSFORM.MIRROR)
                biasV = 1f;
        }
        
        // v is measured from the texture's top edge downward and then flipped. With tex.height and
        // orignTex.height both 256, source y 0, height 64 and n = 2, k = 0 gives v = 192/256 =
        // 0.75 and k = 1 gives 1.0.
        if(trans == E_TRANSFORM.NONE)
        {
            texCrds[i * n * n + j * n + k].x = (sources[i].x + biasV + sources[i].width * j / (n - 1)) / 
                (tex.orignTex.width + sizeH);

            texCrds[i * n * n + j * n + k].y = (tex.height + biasH - sources[i].y - sources[i].height * (n - 1 - k) / (n - 1)) / 
                (tex.orignTex.height + sizeV);
        }

        // ROT90
        if(trans == E_TRANSFORM.ROT90)
        {
            // Transposed index, with u reversed (n - 1 - j) and v as in NONE.
            texCrds[i * n * n + k * n + j].x = (sources[i].x - biasV + sources[i].width * (n - 1 - j) / (n - 1)) / 
                (tex.orignTex.width + sizeH);

            texCrds[i * n * n + k * n + j].y = (tex.height + biasH - sources[i].y - sources[i].height * (n-1 - k) / (n - 1)) / 
                (tex.orignTex.height + sizeV);
        }
        // MIRROR_ROT90
        else if(trans == E_TRANSFORM.MIRROR_ROT90)
        {
            texCrds[i * n * n + k * n + j].x = (sources[i].x - biasV + sources[i].width * (n - 1 - j) / (n - 1)) / 
                (tex.orignTex.width + sizeH);

            // Differs from ROT90 only in v, which runs with k instead of n - 1 - k.
            texCrds[i * n * n + k * n + j].y = (tex.height + biasH - sources[i].y - sources[i].height * k    / (n - 1)) / 
                (tex.orignTex.height + sizeV);
        }
        // ROT270
        if(trans == E_TRANSFORM.ROT270)
        {
            // Transposed index, with u forward and v running with k, and biasH subtracted rather
            // than added.
            texCrds[i * n * n + k * n + j].x = (sources[i].x + biasV + sources[i].width * j     / (n - 1)) / 
                (tex.orignTex.width + sizeH);

            texCrds[i * n * n + k * n + j].y = (tex.height - biasH - sources[i].y - sources[i].height * k     / (n - 1)) / 
                (tex.orignTex.height + sizeV);
        }
        // MIRROR_ROT270
        else if(trans == E_TRANSFORM.MIRROR_ROT270)
        {
            texCrds[i * n * n + k * n + j].x = (sources[i].x - biasV + sources[i].width * (n - 1 - j) / (n - 1)) / 
                (tex.orignTex.width + sizeH);

            texCrds[i * n * n + k * n + j].y = (tex.height - biasH - sources[i].y - sources[i].height * k     / (n - 1)) / 
                (tex.orignTex.height + sizeV);
        }
        // ROT180
        if(trans == E_TRANSFORM.ROT180)
        {
            // Both directions are reversed relative to NONE: u uses n - 1 - j and v uses k.
            texCrds[i * n * n + j * n + k].x = (sources[i].x - biasV + sources[i].width * (n - 1 - j) / (n - 1)) / 
                (tex.orignTex.width + sizeH);

            texCrds[i * n * n + j * n + k].y = (tex.height - biasH - sources[i].y - sources[i].height * k     / (n - 1)) / 
                (tex.orignTex.height + sizeV);
        }
        // MIRROR
        else if(trans == E_TRANSFORM.MIRROR)
        {
            // Only u is reversed, and v matches NONE.
            texCrds[i * n * n + j * n + k].x = (sources[i].x - biasV + sources[i].width * (n - 1 - j) / (n - 1)) / 
                (tex.orignTex.width + sizeH);

            texCrds[i * n * n + j * n + k].y = (tex.height-sources[i].y + biasH - sources[i].height * (n - 1 - k) / (n - 1)) / 
                (tex.orignTex.height + sizeV);
        }
        // MIRROR_ROT180
        else if(trans == E_TRANSFORM.MIRROR_ROT180)
        {
            // Only v is reversed, and u matches NONE.
            texCrds[i * n * n + j * n + k].x = (sources[i].x + biasV + sources[i].width * j     / (n - 1)) / 
                (tex.orignTex.width + sizeH);

            texCrds[i * n * n + j * n + k].y = (tex.height + biasH - sources[i].y - sources[i].height * k / (n - 1)) / 
                (tex.orignTex.height + sizeV);
        }
    }
}
