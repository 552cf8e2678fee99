// Stand-in for the publisher's reporting library (PublisherLib.instance.reporter): reports go to the log.
using UnityEngine;

public class PublisherLib
{
	public static readonly PublisherLib instance = new PublisherLib();

	public readonly Reporter reporter = new Reporter();

	public class Reporter
	{
		public void LevelStart(string level) { Debug.Log("Publisher: level start " + level); }
		public void MiniGamesStart(string game) { Debug.Log("Publisher: minigame start " + game); }
		public void MiniGameFinished(string game, bool skipped) { Debug.Log("Publisher: minigame finished " + game + (skipped ? " (skipped)" : "")); }
		public void MiniGameSkipped(string game) { Debug.Log("Publisher: minigame skipped " + game); }
	}
}
