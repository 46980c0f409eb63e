// Stand-in for the radio player's SDK (Garbetix.Douban.Radio.Assist): the song and album the
// player hands its plugins, and the system browser.
using System;

namespace Garbetix.Douban.Radio.Assist
{
    /// <summary>
    /// Zero is left unset, so a song whose state is unknown is neither liked nor unliked.
    /// </summary>
    public enum FaveState
    {
        UnFaved = 1,
        Favorited = 2
    }

    public class Album
    {
        public string Name { get; set; }
        public string ArtistString { get; set; }
        public string PublishDate { get; set; }
        public double Mark { get; set; }
        public string CoverID { get; set; }
    }

    public class Song
    {
        /// <summary>
        /// The song that stands for none: its state is unset.
        /// </summary>
        public static readonly Song DefaultSong = new Song();

        public string SongID { get; set; }
        public string Title { get; set; }
        public Album Album { get; set; }
        public FaveState FaveState { get; set; }
    }

    public static class RadioUtility
    {
        /// <summary>
        /// Opens the address in the system browser; here the address is printed.
        /// </summary>
        public static void Browse(string url)
        {
            Console.WriteLine("Browse {0}", url);
        }
    }
}
