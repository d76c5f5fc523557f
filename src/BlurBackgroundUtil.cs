/*
 * Captures the current screen through the UI canvas camera and returns a blurred, optionally
 * greyscale copy as a readable Texture2D. The camera is rendered into a temporary render texture,
 * then up to three passes run in order (horizontal blur, vertical blur, greyscale). Each pass goes
 * through ApplyEffect, which hands back a new temporary texture and releases the old one. The
 * result is read back from the active render texture, and the camera target and active texture are
 * restored before returning. Formats and materials are held in static fields, so they are created
 * once and shared by every call.
 */
using System;
using UnityEngine;
using com.torvinex.unityui;

namespace com.torvinex.pangolin.View
{
	public class BlurBackgroundUtil
	{
		/// <summary>
		/// These are null until the first lookup; after that they hold the chosen format for the
		/// rest of the process.
		/// </summary>
		private static RenderTextureFormat?							renderTextureFormat;
		private static TextureFormat?								textureFormat;
		private static RenderTextureFormat[]						tryRenderTextureFormats = new RenderTextureFormat[] { RenderTextureFormat.RGB565, RenderTextureFormat.Default };
		private static TextureFormat[]								tryTextureFormats = new TextureFormat[] { TextureFormat.RGB24 };

		private static Material										horizontalBlur;
		private static Material										verticalBlur;
		private static Material										greyscaleMaterial;

		/// <summary>
		/// Returns the first format in tryRenderTextureFormats that the device supports, trying
		/// RGB565 before Default. If neither is supported it stores Default.
		/// </summary>
		private static RenderTextureFormat GetRenderTextureFormat()
		{
			if (!renderTextureFormat.HasValue)
			{
				foreach (var tryRenderTextureFormat in tryRenderTextureFormats)
				{
					if (SystemInfo.SupportsRenderTextureFormat(tryRenderTextureFormat))
					{
						renderTextureFormat = tryRenderTextureFormat;
						return tryRenderTextureFormat;
					}
				}

				renderTextureFormat = RenderTextureFormat.Default;
			}

			return renderTextureFormat.Value;
		}

		/// <summary>
		/// Tries RGB24 and stores ARGB4444 when RGB24 is unsupported, so later calls skip the
		/// support check.
		/// </summary>
		private static TextureFormat GetTextureFormat()
		{
			if (!textureFormat.HasValue)
			{
				foreach (var tryTextureFormat in tryTextureFormats)
				{
					if (SystemInfo.SupportsTextureFormat(tryTextureFormat))
					{
						Debug.Log("Using texture format: " + tryTextureFormat);
						textureFormat = tryTextureFormat;
						return tryTextureFormat;
					}
				}

				textureFormat = TextureFormat.ARGB4444;
			}

			return textureFormat.Value;
		}

		public static Texture2D GetFullScreenBlurTexture(SARootUI rootUI, int scaleDown = 1, int finalScaleDown = 2, float blurStrength = 1.5f, bool vertical = true, bool horizontal = true, bool greyscale = true)
		{
			Camera camera;

			// Without a root UI, the code finds an SARootUI in the scene and uses the world camera
			// of its parent Canvas.
			if (rootUI)
			{
				camera = rootUI.Canvas.worldCamera;
			}
			else
			{
				rootUI = UnityEngine.Object.FindObjectOfType<SARootUI>();
				var canvas = rootUI.GetComponentInParent<Canvas>();
				camera = canvas.worldCamera;
			}

			var renderTextureFormat = GetRenderTextureFormat();
			var textureFormat = GetTextureFormat();

			var startWidth = Screen.width;
			var startHeight = Screen.height;

            SA.Common.Util.Logger.InfoCh("blur", "startWidth=", startWidth, "startHeight=", startHeight, "resolution=", Screen.currentResolution);

			// Every pass renders at screen size divided by scaleDown, except the last enabled
			// pass, which uses finalScaleDown. For 1920x1080 with the defaults (1 and 2), the
			// blurs run at 1920x1080 and greyscale writes 960x540. Integer division floors odd
			// sizes, for example 1081/2 = 540.
			var width = startWidth / scaleDown;
			var height = startHeight / scaleDown;

			// With no blur pass, this size is also the final size, because the camera's own render
			// is what gets read back.
			if (!vertical && !horizontal)
			{
				width = startWidth / finalScaleDown;
				height = startHeight / finalScaleDown;
			}

			var renderTexture = RenderTexture.GetTemporary(width, height, 0, renderTextureFormat);
            SA.Common.Util.Logger.InfoCh("blur", "Got temporary texture", width, "x", height, string.Empty, renderTexture.width, "x", renderTexture.height);

            var originalActive = RenderTexture.active;
			RenderTexture.active = renderTexture;

			var originalTargetTexture = camera.targetTexture;
			camera.targetTexture = renderTexture;

			camera.Render();
            SA.Common.Util.Logger.InfoCh("blur", "Drew temporary texture", renderTexture.width, "x", renderTexture.height);

			if (horizontal)
			{
				var postEffect = horizontalBlur;

				if (!postEffect)
				{
					// Instantiating a copy keeps SetVector from changing the shared asset. It also
					// lets the horizontal and vertical materials each keep their own _Direction.
					postEffect = horizontalBlur = UnityEngine.Object.Instantiate<Material>(Resources.Load<Material>("Materials/ScaleDownBlur"));
				}

				// The offset is one full-screen texel scaled by strength, for example 1/1920 ×
				// 1.5. It is based on startWidth even when the pass runs at a smaller size.
				postEffect.SetVector("_Direction", new Vector4(1.0f / startWidth * blurStrength, 0, 0, 0));
				// This pass is final only when neither vertical nor greyscale runs.
				if (!vertical && !greyscale)
				{
					width = startWidth / finalScaleDown;
					height = startHeight / finalScaleDown;
				}
				renderTexture = ApplyEffect(width, height, renderTextureFormat, renderTexture, postEffect);
				SA.Common.Util.Logger.InfoCh("blur", "Blurred temporary texture", renderTexture.width, "x", renderTexture.height);
			}

			if (vertical)
			{
				var postEffect = verticalBlur;

				if (!postEffect)
				{
                    postEffect = verticalBlur = UnityEngine.Object.Instantiate<Material>(Resources.Load<Material>("Materials/ScaleDownBlur"));
				}

				postEffect.SetVector("_Direction", new Vector4(0, 1.0f / startHeight * blurStrength, 0, 0));
				if (!greyscale)
				{
					width = startWidth / finalScaleDown;
					height = startHeight / finalScaleDown;
				}
				renderTexture = ApplyEffect(width, height, renderTextureFormat, renderTexture, postEffect);
				SA.Common.Util.Logger.InfoCh("blur", "Blurred temporary texture", renderTexture.width, "x", renderTexture.height);
			}
			
			if (greyscale)
			{
				var postEffect = greyscaleMaterial;

				if (!postEffect)
				{
                    greyscaleMaterial = postEffect = UnityEngine.Object.Instantiate<Material>(Resources.Load<Material>("Materials/FullScreenGreyscale"));
				}

				width = startWidth / finalScaleDown;
				height = startHeight / finalScaleDown;
				renderTexture = ApplyEffect(width, height, renderTextureFormat, renderTexture, postEffect);
			}

			// ReadPixels copies from RenderTexture.active, which ApplyEffect set to the last
			// pass's output. It must run before the active texture is restored below.
			var texture = new Texture2D(width, height, textureFormat, false, true);
			texture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
			texture.Apply();

			// Restoring these after the read leaves the camera and active texture as the caller
			// had them.
			camera.targetTexture = originalTargetTexture;
			RenderTexture.active = originalActive;

			RenderTexture.ReleaseTemporary(renderTexture);

            texture.name = "BlurBackground " + texture.width + "x" + texture.height;
            SA.Common.Util.Logger.InfoCh("blur", "Read texture", texture.width, "x", texture.height);

            texture.hideFlags = HideFlags.DontSave;

			return texture;
		}

		/// <summary>
		/// Releases the input texture, so callers must replace their reference with the returned
		/// one. It also leaves the returned texture active.
		/// </summary>
		private static RenderTexture ApplyEffect(int width, int height, RenderTextureFormat renderTextureFormat, RenderTexture renderTexture, Material postEffect)
		{
			var temporary = RenderTexture.GetTemporary(width, height, 0, renderTextureFormat);
			RenderTexture.active = temporary;
			Graphics.Blit(renderTexture, temporary, postEffect);

			RenderTexture.ReleaseTemporary(renderTexture);

			return temporary;
		}
    }
}
