/*
 * Tests each song's favorite state under the name "#Fav": Filter returns true for any song not
 * marked Favorited and false for favorited ones.
 */
using Garbetix.Douban.Radio.Assist;
using Garbetix.Douban.Radio.Filter;

namespace FavFilterPlugin
{
    public class FavFilter : IFilter
    {
        public const string Key = "#Fav";

        public bool Filter(ref Song song)
        {
            // Any state other than Favorited yields true, and the song passed by ref is never
            // changed.
            if(song.FaveState != FaveState.Favorited)
            {
                return true;
            }
            else
            {
                return false;
            }
            
        }

        public string Name
        {
            get { return Key; }
        }
    }
}
