/*
 * Drives the blur utility and the tester's "Test Blur" action against a scene set up once at 1920
 * x 1080, then checks the result and the stub engine's static state. That state includes the
 * camera target, the active render texture, the count of temporaries in use and the console
 * output. Because the state is shared, each test sets or reads what it checks around its own call.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using com.torvinex.unityui;
using com.torvinex.pangolin.View;

// The engine's state is static: one class, one scene built as the example builds it.
public class BlurTests
{
	static readonly Camera camera;
	static readonly SARootUI rootUI;
	static readonly RawImage rawImage;
	static readonly FullscreenBlurTester tester;

	static BlurTests()
	{
		Screen.SetResolution(1920, 1080, false);
		var canvas = new GameObject("Canvas").AddComponent<Canvas>();
		camera = canvas.worldCamera = new GameObject("Camera").AddComponent<Camera>();
		rootUI = new GameObject("RootUI").AddComponent<SARootUI>();
		rootUI.transform.SetParent(canvas.transform);
		var background = new GameObject("Background");
		background.transform.SetParent(rootUI.transform);
		rawImage = background.AddComponent<RawImage>();
		tester = background.AddComponent<FullscreenBlurTester>();
	}

	[Fact]
	public void TestBlurShowsTheTextureInTheRawImage()
	{
		typeof(FullscreenBlurTester).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic).First(method => method.GetCustomAttribute<ContextMenu>()?.menuItem == "Test Blur").Invoke(tester, null);

		var texture = Assert.IsType<Texture2D>(rawImage.texture);
		// The expected 960 x 540 is half of the 1920 x 1080 set in the static constructor on each
		// side.
		Assert.Equal((960, 540, "BlurBackground 960x540", HideFlags.DontSave), (texture.width, texture.height, texture.name, texture.hideFlags));
	}

	[Fact]
	public void ExplicitRootUIGivesBackTheCameraTargetActiveTextureAndTemporaries()
	{
		var target = camera.targetTexture = RenderTexture.GetTemporary(8, 8, 0, RenderTextureFormat.Default);
		var active = RenderTexture.active = RenderTexture.GetTemporary(4, 4, 0, RenderTextureFormat.Default);
		// Both temporaries are taken before the count is read, so the equality below only checks
		// that the call gives back every temporary it takes itself.
		var temporariesInUse = RenderTexture.temporariesInUse;

		BlurBackgroundUtil.GetFullScreenBlurTexture(rootUI);

		Assert.Same(target, camera.targetTexture);
		Assert.Same(active, RenderTexture.active);
		Assert.Equal(temporariesInUse, RenderTexture.temporariesInUse);
	}

	[Theory]
	[InlineData(false, true, "Blurred temporary texture 480 x 270")]
	[InlineData(true, false, "Blurred temporary texture 480 x 270")]
	[InlineData(false, false, "Got temporary texture 480 x 270")]
	public void LastStepIsDoneAtTheFinalSize(bool vertical, bool horizontal, string lastStep)
	{
		var log = new StringWriter();
		// The stub's Debug.Log writes to the console, so the "[blur]" lines from Logger.InfoCh end
		// up in log.
		Console.SetOut(log);

		BlurBackgroundUtil.GetFullScreenBlurTexture(rootUI, 2, 4, 1.5f, vertical, horizontal, false);

		// With blur on either axis the last expected line is a blur, and with neither it is the
		// fetch of the temporary. Both are at 480 x 270, which is a quarter of 1920 x 1080 on each
		// side.
		Assert.Contains("[blur] " + lastStep, log.ToString());
	}
}
