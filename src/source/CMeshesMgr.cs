/*
 * Keeps meshes built for sprite data, reference-counted per CSpriteData instance. A caller
 * registers data with useData, then asks getMeshes for one mesh per frame under a given
 * E_TRANSFORM. Each useData is balanced with an unuseData, and the last one destroys every mesh
 * built for that data. Meshes for each transform are built on first request and reused afterwards.
 * The console command "meshes" reports use counts and how many transforms have meshes.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Менеджер мешей.
/// </summary>
public class CMeshesMgr : CObject
{
    /// <summary>
    /// Кеш.
    /// </summary>
    private class CCache
    {
        public CSpriteData spriteData;
        /// <summary>
        /// Indexed first by (int)E_TRANSFORM and then by frame. A slot stays null until getMeshes
        /// first asks for that transform.
        /// </summary>
        public Mesh[][] meshes;
        public int uses;
    }

    /// <summary>
    /// CSpriteData overrides neither Equals nor GetHashCode, so entries are keyed by instance: two
    /// data objects with the same contents get separate caches.
    /// </summary>
    private Dictionary<CSpriteData, CCache> sprites; //!Спрайты.

    //!Конструктор.
    public CMeshesMgr()
    {
        sprites = new Dictionary<CSpriteData, CCache>();
    }
    //!Деструктор.
    public override void release()
    {
        base.release();
    }
    /// <summary>
    /// Получить меши спрайтов.
    /// </summary>
    /// <param name="spriteData">Данные спрайтов.</param>
    /// <param name="tex">Текстура.</param>
    /// <param name="trans">Трансформация.</param>
    /// <returns>Меши спрайтов.</returns>
    public Mesh[] getMeshes(CSpriteData spriteData, CTexture tex, E_TRANSFORM trans)
    {
        CCache cash = null;
        if (sprites.ContainsKey(spriteData))
        {
            cash = sprites[spriteData];
            // A cached set is returned whatever tex is passed, so the texture only matters the
            // first time a transform is built.
            if (cash.meshes[(int)trans] != null)
                return cash.meshes[(int)trans];
        }
        // Data not registered through useData is treated as an error: nothing is built and null is
        // returned, so callers must check the result.
        if (cash == null)
        {
            error("SpriteData not use");
            return null;
        }
        // For example, data with 4 frames requested under two different transforms ends up with 8
        // meshes, 4 per transform.
        cash.meshes[(int)trans] = new Mesh[spriteData.frames.Length];
        for (int i = 0; i < spriteData.frames.Length; i++)
        {
            cash.meshes[(int)trans][i] = new Mesh();
            MeshBuilder.buildNxN(cash.meshes[(int)trans][i], tex, spriteData.frames[i], 2, trans);
        }
        return cash.meshes[(int)trans];
    }
    /// <summary>
    /// Использовать данные спрайта.
    /// </summary>
    /// <param name="spriteData">Данные спрайтов.</param>
    public void useData(CSpriteData spriteData)
    {
        if (sprites.ContainsKey(spriteData))
        {
            sprites[spriteData].uses++;
        }
        else
        {
            CCache cash = new CCache();
            cash.spriteData = spriteData;
            // Sized by E_TRANSFORM.COUNT, so every transform value below COUNT has a slot. The
            // slots stay empty until getMeshes fills them.
            cash.meshes = new Mesh[(int)E_TRANSFORM.COUNT][];
            cash.uses = 1;
            sprites.Add(spriteData, cash);
        }
    }
    /// <summary>
    /// Не использовать данные спрайта.
    /// </summary>
    /// <param name="spriteData">Данные спрайтов.</param>
    public void unuseData(CSpriteData spriteData)
    {
        // Data that was never registered is ignored.
        if (sprites.ContainsKey(spriteData))
        {
            CCache cash = sprites[spriteData];
            cash.uses--;
            if (cash.uses < 0) error("irrational using spritaData");
            // At zero, every built mesh of every transform is destroyed and the entry is dropped.
            // A later useData starts a fresh cache, and the meshes are rebuilt on demand.
            if (cash.uses <= 0)
            {
                if (cash.meshes != null)
                {
                    for (int i = 0; i < cash.meshes.Length; i++)
                    {
                        if (cash.meshes[i] != null)
                        {
                            for (int j = 0; j < cash.meshes[i].Length; j++)
                            {
                                if (cash.meshes[i][j] != null)
                                    MonoBehaviour.DestroyImmediate(cash.meshes[i][j], true);
                            }
                        }
                    }
                }
                sprites.Remove(spriteData);
            }
        }
    }

    public override void onConsoleHelp(LinkedList<string> helps)
    {
        addHelp(helps, "meshes", "info about meshes");
    }

    public override bool onConsole(CCommand cmd)
    {
        bool ret = base.onConsole(cmd);
        if (cmd.isEqual("meshes"))
        {
            if (sprites.Count > 0)
            {
                message("Meshes:");
                int i = 0;
                foreach (CCache cash in sprites.Values)
                {
                    // Counts the transforms whose meshes have been built, not the meshes
                    // themselves.
                    int num_trans = 0;
                    i++;
                    if (cash.meshes != null)
                    {
                        for (int j = 0; j < cash.meshes.Length; j++)
                        {
                            if (cash.meshes[j] != null) num_trans++;
                        }
                    }
                    message("   #" + i.ToString() + "; uses: " + cash.uses.ToString()
                            + "; transes: " + num_trans.ToString());
                }
            }
            else
            {
                message("No meshes");
            }
            return true;
        }
        return ret;
    }
}
