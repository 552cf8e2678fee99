/// <summary>
/// Holds ClipItem, the clip a screen plays: the Movie that Screen.PlayMovie starts converts to it.
/// </summary>
public static class VideoPlayerScene
{
    public class ClipItem
    {
        readonly Movie m_movie;

        ClipItem(Movie movie)
        {
            m_movie = movie;
        }

        /// <summary>
        /// Runs when the clip ends; setting it replaces the movie's onFinish.
        /// </summary>
        public System.Action onFinish
        {
            get { return m_movie.onFinish; }
            set { m_movie.onFinish = value; }
        }

        public static implicit operator ClipItem(Movie movie)
        {
            return movie == null ? null : new ClipItem(movie);
        }
    }
}
