using UnityEngine;

namespace com.torvinex.unityui
{
	public class SARootUI : MonoBehaviour
	{
		/// <summary>
		/// The canvas the root UI sits in: its own, or a parent's.
		/// </summary>
		public Canvas Canvas
		{
			get { return GetComponentInParent<Canvas>(); }
		}
	}
}
