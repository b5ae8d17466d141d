/*
 * Owns the shared materials used for drawing, plus a reference-counted cache holding one material
 * per texture. useMaterial creates or reuses the material for a texture and counts the caller.
 * Each such call must be balanced by an unuseMaterial call with the returned material, which
 * destroys it once the count reaches zero. Three of the shared materials are compiled from inline
 * ShaderLab source in the constructor, and the texture one supplies the shader for every cached
 * material. release destroys the four shared materials, and the console command "materials" lists
 * the cache's use counts.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Менеджер материалов.
/// </summary>
public class CMaterialsMgr : CObject
{
    /// <summary>
    /// Кэш.
    /// </summary>
    private class CCache
    {
        /// <summary>
        /// Counts the useMaterial calls not yet matched by unuseMaterial for this texture. When it
        /// drops to zero, the entry and its material are removed.
        /// </summary>
        public Material material;
        public int uses;
    }
    /// <summary>
    /// Keyed by the Unity texture behind a CTexture, so CTextures wrapping the same texture share
    /// one material.
    /// </summary>
    private Dictionary<Texture, CCache> materials; //!Материалы.
    private Material colorMat; //!Материал для отображения спрайтов с только цветом и альфа-каналом.
    private Material alphaMat; //!Материал для отображения спрайтов с только альфа-каналом.
    private Material textureMat; //!Материал для отображения текстур.
    private Material primitiveMat; //!Материал для отображения примитивов.

    //!Конструктор.
    public CMaterialsMgr()
    {
        // The shader is looked up by name at runtime. Only getColorShader reads this material, and
        // then only its shader.
        colorMat = new Material(Shader.Find("Transparent/Diffuse"));
        // The pass keeps the texture's colour and multiplies the texture's alpha by _Color's
        // alpha. It then alpha-blends in the transparent queue without depth writes. Only its
        // shader is handed out, through getAlphaShader.
        alphaMat = new Material("Shader \"_AlphaShader\"\n" +
            "{\n" +
            "Properties\n" +
            "{\n" +
            "_Color (\"Main color\", Color) = (0.1, 0.1, 0.1, 0.1)\n" +
            "_MainTex (\"Base RGBA\", 2D) = \"white\"\n" +
            "}\n" +
            "SubShader\n" +
            "{\n" +
            "Tags\n" +
            "{\n" +
            "\"Queue\" = \"Transparent\"\n" +
            "}\n" +
            "Pass\n" +
            "{\n" +
            "ZWrite Off\n" +
            "Blend SrcAlpha OneMinusSrcAlpha\n" +
            "SetTexture [_MainTex]\n" +
            "{\n" +
            "constantColor [_Color]\n" +
            "Combine texture, texture * constant\n" +
            "}\n" +
            "}\n" +
            "}\n" +
            "}");
        // Samples _MainTex as it is, with alpha blending and no depth writes. useMaterial gives
        // each texture its own material on this shader instead of sharing this one, because each
        // needs its own mainTexture.
        textureMat = new Material("Shader \"_TextureShader\"\n" +
            "{\n" +
            "Properties\n" +
            "{\n" +
            "_MainTex (\"Base RGBA\", 2D) = \"white\"\n" +
            "}\n" +
            "SubShader\n" +
            "{\n" +
            "Tags\n" +
            "{\n" +
            "\"Queue\" = \"Transparent\"\n" +
            "}\n" +
            "Pass\n" +
            "{\n" +
            "ZWrite Off\n" +
            "Blend SrcAlpha OneMinusSrcAlpha\n" +
            "SetTexture [_MainTex]\n" +
            "}\n" +
            "}\n" +
            "}");
        // Draws geometry in the flat colour _Color. Only vertex positions are bound, so texture
        // coordinates and vertex colours play no part. preparePrimitive sets the colour before
        // each use.
        primitiveMat = new Material("Shader \"_PrimitiveShader\"\n" +
            "{\n" +
            "Properties\n" +
            "{\n" +
            "_Color (\"Main color\", Color) = (1.0, 1.0, 1.0, 1.0)\n" +
            "_MainTex (\"Base RGBA\", 2D) = \"white\"\n" +
            "}\n" +
            "SubShader\n" +
            "{\n" +
            "Tags\n" +
            "{\n" +
            "\"Queue\" = \"Transparent\"\n" +
            "}\n" +
            "Pass\n" +
            "{\n" +
            "Color [_Color]\n" +
            "Blend SrcAlpha OneMinusSrcAlpha\n" +
            "ZWrite Off\n" +
            "BindChannels\n" +
            "{\n" +
            "Bind \"vertex\", vertex\n" +
            "}\n" +
            "}\n" +
            "}\n" +
            "}");

        materials = new Dictionary<Texture, CCache>();
    }
    //!Деструктор.
    public override void release()
    {
        base.release();
        // allowDestroyingAssets is true, so the materials are destroyed even when Unity treats
        // them as assets.
        MonoBehaviour.DestroyImmediate(colorMat, true);
        MonoBehaviour.DestroyImmediate(alphaMat, true);
        MonoBehaviour.DestroyImmediate(textureMat, true);
        MonoBehaviour.DestroyImmediate(primitiveMat, true);
    }
    /// <summary>
    /// Использовать текстуру.
    /// </summary>
    /// <param name="tex">Текстура.</param>
    /// <returns>Материал, созданный на основе этой текстуры.</returns>
    public Material useMaterial(CTexture tex)
    {
        CCache cash;
        // A null orignTex makes the dictionary throw ArgumentNullException. Example: three calls
        // with CTextures over the same texture return one material with uses at 3, and three
        // unuseMaterial calls are then needed before it is destroyed.
        if (materials.ContainsKey(tex.orignTex))
        {
            cash = materials[tex.orignTex];
            cash.uses++;
            return cash.material;
        }
        cash = new CCache();
        cash.uses = 1;
        cash.material = new Material(textureMat.shader);
        cash.material.mainTexture = tex.orignTex;
        cash.material.color = new Color(1.0f, 1.0f, 1.0f);
        materials.Add(tex.orignTex, cash);
        return cash.material;
    }
    /// <summary>
    /// Не использовать материал.
    /// </summary>
    /// <param name="mat">Материал.</param>
    public void unuseMaterial(Material mat)
    {
         // The lookup uses the material's current mainTexture, so that texture must not change
         // after useMaterial. Any material whose mainTexture is a cached texture decrements that
         // entry, even one not returned by useMaterial. A texture that is not cached is ignored.
         if (materials.ContainsKey(mat.mainTexture))
         {
             CCache cash = materials[mat.mainTexture];
             cash.uses--;
             if (cash.uses <= 0)
             {
                 materials.Remove(mat.mainTexture);
                 // The material is destroyed at once, so any caller still holding it must not draw
                 // with it afterwards.
                 MonoBehaviour.DestroyImmediate(cash.material, true);
             }
         }
    }
    //!Подготовка для рисования примитивов.
    public void preparePrimitive(Color color)
    {
        // After release has destroyed primitiveMat, Unity's overloaded null check reports it as
        // null, so this call does nothing.
        if (primitiveMat != null)
        {
            primitiveMat.color = color;
            // SetPass(0) makes the material's only pass current for the low-level drawing that
            // follows, so it has to come right before that drawing.
            primitiveMat.SetPass(0);
        }
    }
    public Shader getAlphaShader() { return alphaMat.shader; }
    public Shader getColorShader() { return colorMat.shader; }

    public override void onConsoleHelp(LinkedList<string> helps)
    {
        addHelp(helps, "materials", "info about materials");
    }

    public override bool onConsole(CCommand cmd)
    {
        // The base class sees every command first, and its result is returned unless the command
        // is "materials", which is always reported as handled.
        bool ret = base.onConsole(cmd);
        if (cmd.isEqual("materials"))
        {
            if (materials.Count > 0)
            {
                message("Materials:");
                int i = 0;
                foreach (KeyValuePair<Texture, CCache> mat in materials)
                {
                    i++;
                    // Entries are numbered from 1 in dictionary enumeration order, so a number
                    // does not identify a particular texture across calls.
                    message("   #" + i.ToString() + "; uses: " + mat.Value.uses);
                }
            }
            else
            {
                message("No materials");
            }
            return true;
        }
        return ret;
    }
}
