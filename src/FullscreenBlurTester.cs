/*
 * Editor helper that runs the full-screen blur with values set in the inspector and shows the
 * result on this object's RawImage.
 */
using UnityEngine;
using UnityEngine.UI;

namespace com.torvinex.pangolin.View
{
	public class FullscreenBlurTester : MonoBehaviour
	{
		private								RawImage rawImage;
		private								Texture2D blurTexture;

		[SerializeField][Range(1, 8)] private		int scaleDown = 1;
		[SerializeField][Range(1, 8)] private		int finalScaleDown = 2;
		[SerializeField]			private		float blurStrength = 3.0f;

		[SerializeField] private		bool vertical = true;
		[SerializeField] private		bool horizontal = true;

		[SerializeField] private		bool greyscale = true;

		void Awake()
		{
			rawImage = GetComponent<RawImage>();
		}

		[ContextMenu("Test Blur")]
		void TestBlur()
		{
			// Fetches the RawImage again if Awake has not set it.
			if (!rawImage)
			{
				rawImage = GetComponent<RawImage>();
			}

			// The texture of the last run is DontSave, so it is destroyed here or it leaks.
			DestroyImmediate(blurTexture);
			// Passing null makes the utility look up the scene's SARootUI for the camera.
			rawImage.texture = blurTexture = BlurBackgroundUtil.GetFullScreenBlurTexture(null, scaleDown, finalScaleDown, blurStrength, vertical, horizontal, greyscale);
		}
	} 
}
