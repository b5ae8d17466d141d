/*
 * Holds one loaded asset: an image, sprite, font, sound clip or raw bytes, tagged with its
 * E_RESOURCE type. The path-based constructors pick the type from the file name. For non-sound
 * data they first decrypt ".crypt" input, whose leading int names the cipher, and then parse it
 * into the matching field. When realCreate is false they keep only raw bytes. saveCrypted writes
 * that same header-plus-encrypted-array layout back out. release frees image textures, together
 * with the video memory parse counted, or else the audio clip.
 */
using System.IO;
using System;
using UnityEngine;

public class CResource : CObject
{
  public const string CRYPT_EXTENSION = ".crypt";
  
  const int CRYPT_MARK = 0x4A56ABC; // magic (crypt)
  const int FORMAT_VERSION = 1; // version of encoded package

  const E_CRYPT CRYPT_TYPE = E_CRYPT.XOR;

  private E_RESOURCE type;
  private CTexture texture;
  private CSpriteData sprite;
  private AudioClip audio;
  private CFontData font;
  private byte[] bytes;

  /// <summary>
  /// Wraps an existing CTexture as IMAGE. release will therefore destroy its texture and subtract
  /// its memory.
  /// </summary>
  public CResource(CTexture _texture)
  {
    texture = _texture;
    type = E_RESOURCE.IMAGE;
  }

  /// <summary>
  /// Tagged PACKED_IMAGE rather than IMAGE, so release neither destroys this texture nor frees
  /// video memory for it.
  /// </summary>
  public CResource(Texture2D _tex)
  {
    texture = new CTexture();
    texture.width = _tex.width;
    texture.height = _tex.height;
    texture.orignTex = _tex;
    type = E_RESOURCE.PACKED_IMAGE;
  }

  public CResource(CSpriteData _sprite)
  {
    sprite = _sprite;
    type = E_RESOURCE.SPRITE;
  }

  public CResource(CFontData _font)
  {
    font = _font;
    type = E_RESOURCE.FONT;
  }

  public CResource(byte[] _bytes)
  {
    bytes = _bytes;
    type = E_RESOURCE.BYTES;
  }

  public CResource(string filePath, byte[] _bytes)
  {
    create(filePath, _bytes, null, true);
  }

  public CResource(string filePath, byte[] _bytes, bool realCreate)
  {
    create(filePath, _bytes, null, realCreate);
  }

  /// <summary>
  /// A sound URL whose clip is null calls no create, so the type and all fields keep their
  /// defaults.
  /// </summary>
  public CResource(WWW www, string realPath)
  {
    if (getResourceType(www.url) == E_RESOURCE.SOUND) {
      AudioClip audioClip = www.audioClip;
      if (audioClip != null) {
        create(www.url, www.bytes, audioClip, true);
      }
    } else {
      create(realPath, www.bytes, null, true);
    }
  }

  public override void release()
  {
    base.release();

    // Only IMAGE textures are counted in parse at 4 bytes per ARGB32 pixel, so only those are
    // subtracted here.
    if (texture != null && type == E_RESOURCE.IMAGE) {
      Fwk.getStats().freeVideoMem(texture.orignTex.width * texture.orignTex.height * 4);
      GameObject.DestroyImmediate(texture.orignTex);
    }
    else if (audio != null) {
      UnityEngine.Object.DestroyImmediate(audio);
    }
  }

  public void saveCrypted(string filePath, string key, string iv)
  {
    if (type != E_RESOURCE.SOUND) {

      MemoryStream ms = new MemoryStream();
      BinaryWriter bw = new BinaryWriter(ms);
      // Layout: a plain int naming the cipher, followed by the byte array from Utils.writeArray.
      bw.Write((int)CRYPT_TYPE);
      Utils.writeArray(bw, bytes);
      // Position 4 skips the cipher int, so only the array is encrypted. create reads that int in
      // the clear and then decrypts from the same offset.
      ms.Position = 4;

      Crypt.encrypt(ms, CRYPT_TYPE, key, iv);

      FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.Write);
      fs.Write(ms.GetBuffer(), 0, (int) ms.Length);
      fs.Close();
      
      ms.Dispose();
    }
    else {
      // Sound data is saved unencrypted, and a ".crypt" suffix in the target path is removed.
      // bytes holds sound data only when it was created with realCreate false.
      int extPos = filePath.LastIndexOf(CRYPT_EXTENSION);
      if (extPos >= 0) {
        filePath = filePath.Substring(0, extPos);
      }
      FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.Write);
      fs.Write(bytes, 0, bytes.Length);
      fs.Close();
    }
  }

  public E_RESOURCE getType()
  {
    return type;
  }

  public CTexture getTexture()
  {
    return texture;
  }

  public CSpriteData getSprite()
  {
    return sprite;
  }

  public AudioClip getAudio()
  {
    return audio;
  }

  public CFontData getFont()
  {
    return font;
  }

  public byte[] getBytes()
  {
    return bytes;
  }

  public bool isVoid()
  {
    return type == E_RESOURCE.UNKNOWN
      || (bytes == null && texture == null
      && sprite == null && font == null && audio == null);
  }

  /// <summary>
  /// Matching uses substring search on the file name, tested in this order. Example: "map.bin.png"
  /// contains ".bin" and is classed SPRITE. Any other dotted name falls back to BYTES, and a name
  /// with no dot at all is UNKNOWN.
  /// </summary>
  private E_RESOURCE getResourceType(string filePath)
  {
    filePath = Path.GetFileName(filePath);
    if (filePath.IndexOf(".") >= 0) {
      if (filePath.IndexOf(".bin") >= 0 || filePath.IndexOf(".bin" + CRYPT_EXTENSION) >= 0) {
        return E_RESOURCE.SPRITE;
      }
      else if (filePath.IndexOf(".png") >= 0 || filePath.IndexOf(".png" + CRYPT_EXTENSION) >= 0
        || filePath.IndexOf(".jpg") >= 0 || filePath.IndexOf(".jpg" + CRYPT_EXTENSION) >= 0
        || filePath.IndexOf(".bmp") >= 0 || filePath.IndexOf(".bmp" + CRYPT_EXTENSION) >= 0
        || filePath.IndexOf(".jpeg") >= 0 || filePath.IndexOf(".jpeg" + CRYPT_EXTENSION) >= 0) {
        return E_RESOURCE.IMAGE;
      }
      else if (filePath.IndexOf(".wav") >= 0 || filePath.IndexOf(".wav" + CRYPT_EXTENSION) >= 0
        || filePath.IndexOf(".ogg") >= 0 || filePath.IndexOf(".ogg" + CRYPT_EXTENSION) >= 0
        || filePath.IndexOf(".mp3") >= 0 || filePath.IndexOf(".mp3" + CRYPT_EXTENSION) >= 0) {
        return E_RESOURCE.SOUND;
      }
      else if (filePath.IndexOf(".fnt") >= 0 || filePath.IndexOf(".fnt" + CRYPT_EXTENSION) >= 0) {
        return E_RESOURCE.FONT;
      }
      else if (filePath.IndexOf(".txt") >= 0 || filePath.IndexOf(".txt" + CRYPT_EXTENSION) >= 0
        || filePath.IndexOf(".dat") >= 0 || filePath.IndexOf(".dat" + CRYPT_EXTENSION) >= 0) {
        return E_RESOURCE.BYTES;
      }
      else {
        return E_RESOURCE.BYTES;
      }
    }
    else {
      return E_RESOURCE.UNKNOWN;
    }
  }

  private void create(string filePath, byte[] _bytes, AudioClip _audioClip, bool realCreate)
  {
    // The type is set here so that sound handling can branch before any decryption happens.
    type = getResourceType(filePath);

    if (type == E_RESOURCE.SOUND) {
      if (realCreate) {
        audio = _audioClip;
      }
      else {
        bytes = _bytes;
      }
    }
    else {
      // Any ".crypt" in the path triggers decryption. The key and IV come from Config and not from
      // the caller.
      if (filePath.IndexOf(CRYPT_EXTENSION) >= 0) {

        MemoryStream ms = new MemoryStream();
        ms.Write(_bytes, 0, _bytes.Length);
        ms.Position = 0;

        BinaryReader br = new BinaryReader(ms);
        E_CRYPT cryptType = (E_CRYPT) br.ReadInt32();

        Crypt.decrypt(ms, cryptType, Config.getParams().resourcesCryptKey, Config.getParams().resourcesCryptIV);

        // After decryption, the real payload is read as a length-prefixed array from offset 4
        // onward.
        _bytes = Utils.readByteArray(br);
        ms.Close();
      }
      
      parse(getResourceType(filePath), _bytes, Pather.getOptions(filePath), realCreate);
    }

    // A full collection runs after every load, and the call waits for pending finalizers.
    GC.Collect();
    GC.WaitForPendingFinalizers();
  }

  private void parse(E_RESOURCE _type, byte[] _bytes, string options, bool realCreate)
  {
    type = _type;
    // Deferred creation stores the possibly decrypted bytes without building any Unity object.
    if (!realCreate) {
      bytes = _bytes;
      return;
    }

    if (type == E_RESOURCE.IMAGE) {

      // The 2x2 size is only a placeholder. LoadImage resizes the texture to the decoded image.
      Texture2D image = new Texture2D(2, 2, TextureFormat.ARGB32, false);
      image.LoadImage(_bytes);
      image.wrapMode = TextureWrapMode.Clamp;
      image.filterMode = FilterMode.Point;

      // width and height keep the source image size, while orignTex may be larger as sized by
      // Utils.calcMultiply2. The pixels fill its lower-left corner.
      texture = new CTexture();
      texture.width = image.width;
      texture.height = image.height;

      int width = Utils.calcMultiply2(image.width);
      int height = Utils.calcMultiply2(image.height);

      texture.orignTex = new Texture2D(width, height, TextureFormat.ARGB32, false);
      Color[] pixels = image.GetPixels(0, 0, image.width, image.height);
      ((Texture2D)texture.orignTex).SetPixels(0, 0, image.width, image.height, pixels, 0);
      ((Texture2D)texture.orignTex).Apply(false, options.LastIndexOf("readable") < 0);

      UnityEngine.Object.DestroyImmediate(image);

      texture.orignTex.wrapMode = TextureWrapMode.Clamp;
      if (options.LastIndexOf("bilinear") >= 0) {
        texture.orignTex.filterMode = FilterMode.Bilinear;
      }
      else {
        texture.orignTex.filterMode = FilterMode.Point;
      }

      // Example: a 128x64 orignTex adds 128*64*4 = 32768 bytes, and release later frees the same
      // amount.
      Fwk.getStats().addVideoMem(texture.orignTex.width * texture.orignTex.height * 4);
    }
    else if (type == E_RESOURCE.SPRITE) {
      // Sprite parsing is handed entirely to Spriter.loadSprite on the payload bytes.
      sprite = Spriter.loadSprite(_bytes);
    }
    else if (type == E_RESOURCE.FONT) {
      // The font is read from a stream over the payload, and the stream is discarded once
      // CFontData has been built.
      MemoryStream ms = new MemoryStream(_bytes);
      font = new CFontData(ms);
      ms.Dispose();
      ms.Close();
    }
    else if (type == E_RESOURCE.BYTES) {
      bytes = _bytes;
    }
    else {
      // Reached for UNKNOWN, and for PACKED_IMAGE or SOUND if either is ever passed in.
      error("Unknown resource type");
    }
  }
}
