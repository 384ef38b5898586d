using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using SkiaSharp;
using UnityEngine;

/// <summary>
/// Decodes every frame of a GIF up front and plays them into one texture.
/// </summary>
public class GifDecoder : Object
{
	int width;
	int height;
	/// <summary>
	/// RGBA rows top first, as decoded.
	/// </summary>
	byte[][] frames;
	float[] delays;
	int frame;
	Color32[] pixels;
	Texture2D texture;
	Sprite sprite;

	public Texture2D Texture
	{
		get { return texture; }
	}

	public Sprite Sprite
	{
		get
		{
			if (!sprite && texture)
			{
				sprite = Sprite.Create(texture, new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
			}
			return sprite;
		}
	}

	public void Read(Stream stream)
	{
		using (SKCodec codec = SKCodec.Create(stream))
		{
			if (codec == null)
			{
				throw new InvalidDataException("Not a readable image");
			}
			width = codec.Info.Width;
			height = codec.Info.Height;
			var info = new SKImageInfo(width, height, SKColorType.Rgba8888, SKAlphaType.Unpremul);
			SKCodecFrameInfo[] frameInfo = codec.FrameInfo;
			int count = Mathf.Max(1, frameInfo.Length);
			frames = new byte[count][];
			delays = new float[count];
			byte[] buffer = new byte[info.BytesSize];
			GCHandle handle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
			try
			{
				for (int i = 0; i < count; i++)
				{
					// A frame drawn over an earlier one starts from that frame's finished pixels.
					int required = i < frameInfo.Length ? frameInfo[i].RequiredFrame : -1;
					if (required >= 0)
					{
						System.Buffer.BlockCopy(frames[required], 0, buffer, 0, buffer.Length);
					}
					else
					{
						System.Array.Clear(buffer, 0, buffer.Length);
					}
					SKCodecResult result = codec.GetPixels(info, handle.AddrOfPinnedObject(), new SKCodecOptions(i, required));
					if (result != SKCodecResult.Success && result != SKCodecResult.IncompleteInput)
					{
						throw new InvalidDataException("Frame " + i + ": " + result);
					}
					frames[i] = (byte[])buffer.Clone();
					// Like browsers, a delay of 10 ms or less plays at 100 ms.
					int duration = i < frameInfo.Length ? frameInfo[i].Duration : 0;
					delays[i] = (duration <= 10 ? 100 : duration) / 1000f;
				}
			}
			finally
			{
				handle.Free();
			}
		}
		pixels = new Color32[width * height];
		texture = new Texture2D(width, height, TextureFormat.RGBA32, false);
		Rewind();
	}

	/// <summary>
	/// Shows frame after frame with their delays, looping; a single frame stays shown.
	/// </summary>
	public IEnumerator Play()
	{
		while (frames != null)
		{
			Show(frame);
			if (frames.Length == 1)
			{
				yield break;
			}
			yield return new WaitForSeconds(delays[frame]);
			if (frames != null)
			{
				frame = (frame + 1) % frames.Length;
			}
		}
	}

	public void Rewind()
	{
		if (frames != null)
		{
			Show(0);
		}
	}

	void Show(int index)
	{
		frame = index;
		byte[] data = frames[index];
		// Texture rows go bottom first.
		for (int y = 0; y < height; y++)
		{
			int row = (height - 1 - y) * width * 4;
			for (int x = 0; x < width; x++)
			{
				int p = row + x * 4;
				pixels[y * width + x] = new Color32(data[p], data[p + 1], data[p + 2], data[p + 3]);
			}
		}
		texture.SetPixels32(pixels);
		texture.Apply();
	}

	public void Dispose()
	{
		frames = null;
		if (sprite)
		{
			DestroyImmediate(sprite);
		}
		if (texture)
		{
			DestroyImmediate(texture);
		}
		DestroyImmediate(this);
	}
}
