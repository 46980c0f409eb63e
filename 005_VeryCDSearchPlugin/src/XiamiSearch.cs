/*
 * Opens Xiami search pages for an artist or album in a browser through RadioUtility.Browse. The
 * constructor fills the inherited URL template, name and encoding, and each search method
 * URL-encodes its text with that encoding before inserting it into a find query.
 */
using System.Text;
using Garbetix.Douban.Radio.Search;
using Garbetix.Douban.Radio.Assist;
using System.Web;

namespace VeryCDSearchPlugin
{
    public class XiamiSearch: BaseSearch,ISearchAlbum,ISearchArtist
    {
        /// <summary>
        /// 构造函数。
        /// </summary>
        public XiamiSearch()
            : base()
        {
            _searchUrl = "http://www.xiami.com/search/song/?key={0}";
            _name = "虾米";
            // Must be an encoding name that Encoding.GetEncoding accepts, because both search
            // methods pass it there.
            _encoder = "utf-8";
        }

        #region ISearchArtist 成员

        public void SearchArtist(string artist)
        {
            string url = string.Format("http://www.xiami.com/search/find?artist={0}",
                HttpUtility.UrlEncode(artist, System.Text.Encoding.GetEncoding(_encoder)));
            RadioUtility.Browse(url);
        }

        #endregion

        #region ISearchAlbum 成员

        public void Search(Album album)
        {
            string url = string.Format("http://www.xiami.com/search/find?album={0}", 
                HttpUtility.UrlEncode(album.Name, System.Text.Encoding.GetEncoding(_encoder)));
            RadioUtility.Browse(url);
        }

        #endregion
    }
}
