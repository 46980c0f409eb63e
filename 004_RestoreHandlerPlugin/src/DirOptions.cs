/*
 * Bit flags choosing whether copies go into artist and album subfolders.
 */
using System;

namespace RestoreHandlerPlugin
{
    [Flags]
    public enum DirOptions
    {
        None = 0,
        WithArtists = 0x1,
        WithAlbum = 0x2
    }
}
