/*
 * Holds the ID3v1 fields that MP3Header reads from and writes to a file, plus the file's folder
 * and name. One constructor describes a file on disk with every tag empty and no tag assumed; the
 * other fills the tags from a song and its album for writing.
 */
namespace RestoreHandlerPlugin
{
    using Garbetix.Douban.Radio.Assist;

    public class MP3
    {
        public string fileComplete;
        public string fileFileName;
        public string filePath;
        public string id3Album;
        public string id3Artist;
        public string id3Comment;
        public byte id3Genre;
        /// <summary>
        /// Tells WriteHeader to overwrite the final 128 bytes when true or to append a new block
        /// when false.
        /// </summary>
        public bool hasID3Tag;
        public string id3Title;
        public byte id3TrackNumber;
        public string id3Year;

        public MP3(string path, string name)
        {
            this.filePath = path;
            this.fileFileName = name;
            this.fileComplete = path + @"\" + name;
            this.hasID3Tag = false;
            this.id3Title = null;
            this.id3Artist = null;
            this.id3Album = null;
            this.id3Year = null;
            this.id3Comment = null;
            this.id3TrackNumber = 0;
            this.id3Genre = 0;
        }

        public MP3(Song song)
        {
            this.hasID3Tag = true;
            this.id3Title = song.Title;
            if (song.Album != null)
            {
                this.id3Artist = song.Album.ArtistString;
                this.id3Album = song.Album.Name;
                this.id3Year = song.Album.PublishDate;
                this.id3Comment = song.Album.Mark.ToString();
            }
            this.id3TrackNumber = 0;
            this.id3Genre = 0;
        }
    }
}
