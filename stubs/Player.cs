// Stand-in of the host's player (MediaPortal.Player.g_Player): there is no player here, so it
// prints and logs what would play.
using System;
using MediaPortal.GUI.Library;

namespace MediaPortal.Player
{
	public class g_Player
	{
		public static bool Play(string strFile)
		{
			Console.WriteLine("[player] play {0}", strFile);
			Log.Info("player: play {0}", strFile);
			return true;
		}

		public static bool PlayDVD()
		{
			Console.WriteLine("[player] play the disc drive");
			Log.Info("player: play the disc drive");
			return true;
		}
	}
}
