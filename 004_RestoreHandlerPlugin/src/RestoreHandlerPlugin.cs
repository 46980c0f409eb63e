using System;
using System.ComponentModel;
using Garbetix.Douban.Radio.Assist;
using Garbetix.Douban.Radio.Handler;

namespace RestoreHandlerPlugin
{
    /// <summary>
    /// Plugin whose handler saves each played song, tagged, and its album's cover from the Internet
    /// cache into the user's music folder.
    /// </summary>
    [DisplayName("Restore Song")]
    [Description("歌曲播放结束后，将其与专辑封面从缓存保存到\"我的音乐\"文件夹。")]
    public class RestoreHandlerPlugin : HandlerPlugin
    {
        readonly RestoreHandler _restoreHandler = new RestoreHandler();
        protected override IHandler Handler
        {
            get { return _restoreHandler; }
        }
    }

    public class RestoreHandler : IHandler
    {
        public const string Key = "Restore";
        const string NameFormate = IECacheFileFetcher.ArtistMark + " - " + IECacheFileFetcher.TitleMark;
        const DirOptions Options = DirOptions.WithArtists | DirOptions.WithAlbum;
        readonly IECacheFileFetcher _fetcher = new IECacheFileFetcher();

        #region <<IHanler>>

        public string Name
        {
            get { return Key; }
        }

        public void Hand(Song song)
        {
        }

        /// <summary>
        /// A dropped song has ended, so its cached copy is whole.
        /// </summary>
        public void Drop(Song song)
        {
            string path = Environment.GetFolderPath(Environment.SpecialFolder.MyMusic);
            _fetcher.CopySong(song, path, NameFormate, true, Options);
            _fetcher.CopyCover(song.Album, path, Options);
        }

        #endregion <<IHanler>>
    }
}
