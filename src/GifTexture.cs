/*
 * Lazily decodes stored GIF bytes and plays the animation as a coroutine on a caller's
 * MonoBehaviour, exposing the frame as a Texture2D or Sprite.
 */
using System;
using UnityEngine;

[Serializable]
public class GifTexture
{
    public byte[] Bytes;

    GifDecoder decoder;

    public Texture2D Texture { get => Decoder.Texture; }
    public Sprite Sprite { get => Decoder.Sprite; }

    public GifDecoder Decoder
    {
        // Decodes Bytes once on first access and yields null while Bytes is null.
        get
        {
            if (Bytes != null && !decoder)
            {
                decoder = new GifDecoder();
                decoder.Read(new System.IO.MemoryStream(Bytes));
            }
            return decoder;
        }
    }

    Coroutine runtime;
    MonoBehaviour owner;

    public void Dispose()
    {
        if (runtime != null)
        {
            owner.StopCoroutine(runtime);
        }
        if (decoder != null)
        {
            decoder.Dispose();
        }
    }

    public void Play(MonoBehaviour owner)
    {
        // A second Play while the coroutine is running is ignored.
        if (runtime != null)
        {
            return;
        }
        // Kept so Stop and Dispose halt the coroutine on the behaviour that started it.
        this.owner = owner;
        runtime = owner.StartCoroutine(Decoder.Play());
    }
    public void Stop(MonoBehaviour owner)
    {
        if (runtime == null)
        {
            return;
        }
        this.owner.StopCoroutine(runtime);
        this.owner = null;
        runtime = null;
    }
    public void Rewind()
    {
        Decoder.Rewind();
    }

    /// <summary>
    /// Lets the object be passed wherever a Texture2D is expected.
    /// </summary>
    public static implicit operator Texture2D(GifTexture gif) => gif.Texture;
    public static implicit operator Sprite(GifTexture gif) => gif.Sprite;
}
