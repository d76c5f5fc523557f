using UnityEngine;

namespace SA.Common.Util
{
	public static class Logger
	{
		/// <summary>
		/// Writes one line naming the channel, then the arguments separated by spaces.
		/// </summary>
		public static void InfoCh(string channel, params object[] args)
		{
			Debug.Log("[" + channel + "] " + string.Join(" ", args));
		}
	}
}
