/*
 * Holds video fields (frame rate as numerator and denominator, duration, width, height, frame
 * count) and a texture, with no logic.
 */
using UnityEngine;

public class WebMPlayer
{
	private int m_player_id = -1;

	public int frame_rate_num = 1;

	public int frame_rate_den = 30;

	public float duration = 0f;

	public int width = 0;

	public int height = 0;

	public int frames_count = 0;

	public Texture2D texture = null;

	public static int EventID = 1000;
}
