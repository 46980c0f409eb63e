/*
 * Recovers songs and album covers from the Internet cache folder into a chosen output folder. A
 * recursive file-name search finds cached copies of a song or cover by its ID and keeps the
 * largest when several match. The copy methods then build the target folder from the DirOptions
 * flags, turn tag and album names into file-safe names, and copy the file unless a larger copy
 * already sits at the target. Song copies also get an ID3v1 tag written through MP3Header. Both
 * copy methods return the target path, or an empty string after tracing an error.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing.Imaging;

using Garbetix.Douban.Radio.Assist;
using System.Diagnostics;

namespace RestoreHandlerPlugin
{
    public class IECacheFileFetcher
    {
        /// <summary>
        /// Tokens that GetName replaces in the name format with the song title, artist string and
        /// album name.
        /// </summary>
        public const string TitleMark = "#song";
        public const string ArtistMark = "#artists";
        public const string AlbumMark = "#album";

        [DllImport("winmm.dll", EntryPoint = "mciSendString", CharSet = CharSet.Auto)]
        public static extern int mciSendString(string m_strCmd, StringBuilder m_strReceive, int m_v1, int m_v2);

        [DllImport("Kernel32", EntryPoint = "GetShortPathName", CharSet = CharSet.Auto)]
        private static extern int GetShortPathName(string path, StringBuilder shortPath, int shortPathLength);

        // Where the system names no Internet cache folder, as Mono on Linux, INTERNET_CACHE names it.
        private string _cachePath = Environment.GetFolderPath(Environment.SpecialFolder.InternetCache).Length > 0
            ? Environment.GetFolderPath(Environment.SpecialFolder.InternetCache)
            : Environment.GetEnvironmentVariable("INTERNET_CACHE");

        public FileInfo GetFile(Song song)
        {
            // Matches cached names such as p123[1].mp3 for song ID 123; in a search pattern the
            // brackets are literal and * stands for any text between them.
            return GetFile(string.Format("p{0}[*].mp3", song.SongID));
        }

        public FileInfo GetFile(Album album)
        {
            // Covers are looked up the same bracketed way, by the album's cover ID with no prefix.
            return GetFile(string.Format("{0}[*].jpg", album.CoverID));
        }

        private FileInfo GetFile(string searchPattern)
        {
            DirectoryInfo root = new DirectoryInfo(_cachePath);
            // Every subfolder of the cache is searched, so the result does not depend on which
            // cache subfolder holds the file.
            FileInfo[] infos = root.GetFiles(searchPattern, SearchOption.AllDirectories);

            //有多兄弟，找大的
            if (infos.Length > 0)
            {
                // Several matches keep the largest by byte length; e.g. sizes of 1 MB and 3 MB
                // give the 3 MB file, and on equal sizes the first one found stays because the
                // test is strictly greater.
                if (infos.Length > 1)
                {
                    FileInfo largestInfo = null;
                    foreach (var info in infos)
                    {
                        if (largestInfo == null || info.Length > largestInfo.Length)
                        {
                            largestInfo = info;
                        }
                    }
                    return largestInfo;
                }
                return infos[0];
            }
            // No match gives null, which both copy methods trace as not found and turn into an
            // empty result.
            return null;
        }

        public string CopySong(Song song, string path, string nameFormate, bool onlyFull, DirOptions dirOptions)
        {
            FileInfo info = GetFile(song);
            if (info != null)
            {
                string file = info.FullName;

                try
                {
                    // Opening the source first means a missing or locked cache file throws into
                    // the catch below before any target folder is created; FileShare.ReadWrite
                    // lets this open succeed while another process still has the file open for
                    // writing.
                    using (FileStream f = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        if (onlyFull && !CheckFull(info))
                        {
                            Trace.TraceError(string.Format("歌曲文件不完整 {0}", song.SongID));
                            return string.Empty;
                        }

                        DirectoryInfo dir = GetDir(path, dirOptions, song.Album);
                        // GetName reads song.Album without a null check, so a song with no album
                        // throws here and ends in the catch with an empty result.
                        string fName = GetName(nameFormate, song);
                        string dest = Path.Combine(dir.FullName, string.Format("{0}.mp3", fName));

                        // An existing target larger than the cached file is kept and its path
                        // returned without a new tag; e.g. a 5 MB target against a 4 MB cache file
                        // is kept, while an equal or smaller one is overwritten.
                        if (File.Exists(dest))
                        {
                            FileInfo destInfo = new FileInfo(dest);
                            if (destInfo.Length > info.Length)
                            {
                                return dest;
                            }
                        }
                        File.Copy(file, dest, true);

                        // The MP3 built from a song has hasID3Tag set, so WriteHeader writes the
                        // tag over the copy's last 128 bytes rather than appending it.
                        MP3Header.WriteHeader(dest, new MP3(song));

                        return dest;
                    }
                }
                catch (Exception e)
                {
                    Trace.TraceError(e.Message);
                    return string.Empty;
                }

            }
            Trace.TraceError(string.Format("没有找到歌曲文件 {0}", song.SongID));
            return string.Empty;
        }

        public string CopyCover(Album album, string path, DirOptions dirOptions)
        {
            FileInfo info = GetFile(album);

            if (info != null)
            {
                string file = info.FullName;

                try
                {
                    using (FileStream f = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        DirectoryInfo dir = GetDir(path, dirOptions, album);
                        // The cover takes the album name as its file name, and unlike a song copy
                        // no tag is written afterwards.
                        string fName = BuildFileableName(album.Name);
                        string dest = Path.Combine(dir.FullName, string.Format("{0}.jpg", fName));

                        if (File.Exists(dest))
                        {
                            FileInfo destInfo = new FileInfo(dest);
                            if (destInfo.Length > info.Length)
                            {
                                return dest;
                            }
                        }

                        File.Copy(file, dest, true);

                        return dest;
                    }
                }
                catch (Exception e)
                {
                    Trace.TraceError(e.Message);
                    return string.Empty;
                }
            }
            Trace.TraceError(string.Format("没有找到封面文件 {0}", album.CoverID));
            return string.Empty;
        }

        /// <summary>
        /// Creates the base path, then an artist subfolder only when WithArtists is set and an
        /// album is given, and an album subfolder inside it only when WithAlbum is also set, so
        /// WithAlbum alone adds nothing. E.g. base D:\Music with both flags, artist A/B and album X
        /// gives D:\Music\A+B\X.
        /// </summary>
        private DirectoryInfo GetDir(string path, DirOptions dirOptions, Album album)
        {
            var dir =  Directory.CreateDirectory(path);

            if ((dirOptions & DirOptions.WithArtists) == DirOptions.WithArtists && album != null)
            {
                string artistName = BuildFileableName(album.ArtistString);
                dir = dir.CreateSubdirectory(artistName);

                if ((dirOptions & DirOptions.WithAlbum) == DirOptions.WithAlbum)
                {
                    string albumName = BuildFileableName(album.Name);
                    dir = dir.CreateSubdirectory(albumName);
                }
            }
            return dir;
        }

        private bool CheckFull(FileInfo info)
        {
            return true;
        }

        /// <summary>
        /// Fills the format in title, album, artist order and then makes the result file-safe; e.g.
        /// #artists - #song with artist A and title T gives A - T.
        /// </summary>
        private string GetName(string nameFormate, Song song)
        {
            string name = nameFormate
                .Replace(TitleMark, song.Title)
                .Replace(AlbumMark, song.Album.Name)
                .Replace(ArtistMark, song.Album.ArtistString);

            return BuildFileableName(name);
        }

        /// <summary>
        /// Swaps out characters Windows forbids in file names: slashes become +, the colon,
        /// question mark and angle brackets become full-width look-alikes, a double quote becomes a
        /// single quote, * is dropped and | becomes a space.
        /// </summary>
        private string BuildFileableName(string name)
        {
            name = name.Replace('/', '+');
            name = name.Replace('\\', '+');
            name = name.Replace(":", "：");
            name = name.Replace('"', '\'');
            name = name.Replace("*", "");
            name = name.Replace("?", "？");
            name = name.Replace("<", "《");
            name = name.Replace(">", "》");
            name = name.Replace("|", " ");
            // Trimming runs after the replacements, so spaces produced from a leading or trailing
            // | are removed too.
            name = name.Trim();
            // A name made only of dots, such as .., would name the current or parent folder, so
            // its dots become full-width dots; an empty name is left empty.
            if (name.Length > 0 && name.Trim('.').Length == 0)
            {
                name = name.Replace(".", "．");
            }
            return name;
        }
    }
}
