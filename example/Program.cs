// Does the Unity editor's part: builds the scene, sets the inspector's fields, runs "Test Blur".
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using com.torvinex.unityui;
using com.torvinex.pangolin.View;

// The first two arguments are the screen width and height in pixels; int.Parse throws if either is
// missing or not a whole number.
Screen.SetResolution(int.Parse(args[0]), int.Parse(args[1]), false);
var canvas = new GameObject("Canvas").AddComponent<Canvas>();
canvas.worldCamera = new GameObject("Camera").AddComponent<Camera>();
var rootUI = new GameObject("RootUI").AddComponent<SARootUI>();
rootUI.transform.SetParent(canvas.transform);
var background = new GameObject("Background");
background.transform.SetParent(rootUI.transform);
var rawImage = background.AddComponent<RawImage>();
var tester = background.AddComponent<FullscreenBlurTester>();
var flags = BindingFlags.Instance | BindingFlags.NonPublic;
// Every argument after the first two is read as name=value, and a part after a second '=' is
// dropped; the name must match a non-public instance field of the tester, because GetField gives
// null otherwise and SetValue then throws.
foreach (var setting in args.Skip(2).Select(arg => arg.Split('=')))
{
	var field = typeof(FullscreenBlurTester).GetField(setting[0], flags);
	// The invariant culture makes a value such as 1.5 parse the same way on every machine before
	// it is converted to the field's own type.
	field.SetValue(tester, Convert.ChangeType(setting[1], field.FieldType, CultureInfo.InvariantCulture));
}
// This plays the editor's context menu: it calls the first non-public method tagged "Test Blur",
// and First throws if there is none.
typeof(FullscreenBlurTester).GetMethods(flags).First(method => method.GetCustomAttribute<ContextMenu>()?.menuItem == "Test Blur").Invoke(tester, null);
Print((Texture2D)rawImage.texture);
// The second line prints a texture taken straight from the root UI, so it can be set beside the
// tester's result.
Print(BlurBackgroundUtil.GetFullScreenBlurTexture(rootUI));

static void Print(Texture2D texture)
{
	Console.WriteLine(texture.name + ", " + texture.width + " x " + texture.height + ", " + texture.format + ", " + texture.hideFlags);
}
