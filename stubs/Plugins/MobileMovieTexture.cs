// Stand-in for the Mobile Movie Texture plugin (MMT.MobileMovieTexture): the movie plays with nothing drawn; its callers time its end.
using UnityEngine;

namespace MMT
{
	public class MobileMovieTexture : MonoBehaviour
	{
		public System.Action m_onStart;

		public string Path { get; set; }

		public bool pause { get; set; }

		public bool isPlaying { get; private set; }

		private void Start()
		{
			Play();
		}

		public void Play()
		{
			isPlaying = true;
			pause = false;
			if (m_onStart != null)
			{
				m_onStart();
			}
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}
}
