/*
 * Reads and writes the fixed 128-byte ID3v1 block at the end of an MP3 file, moving its fields to
 * and from an MP3 object. Text fields sit at fixed offsets (title 3, artist 33, album 63, year 93,
 * comment 97), are encoded in GB2312 and padded with zero bytes, while byte 126 holds the track
 * number and byte 127 the genre. WriteHeader decides from hasID3Tag whether to overwrite an
 * existing block or append a new one.
 */
namespace RestoreHandlerPlugin
{
    using System;
    using System.IO;
    using System.Text;

    public class MP3Header
    {
        public MP3Header()
        {
        }

        public static void ReadHeader(string path, ref MP3 header)
        {
            FileStream stream = new FileStream(path, FileMode.Open);
            byte[] buffer = new byte[128];
            try
            {
                // Seeking 128 bytes back from the end reaches the block where an ID3v1 tag would
                // sit; a file shorter than 128 bytes makes this seek throw.
                stream.Seek(-128L, SeekOrigin.End);
                stream.Read(buffer, 0, 128);
            }
            finally
            {
                stream.Close();
            }
            byte[] tagMarkBytes = new byte[3];
            byte[] titleBytes = new byte[30];
            byte[] artistBytes = new byte[30];
            byte[] albumBytes = new byte[30];
            byte[] yearBytes = new byte[4];
            byte[] commentBytes = new byte[28];
            int index = 0;
            while (index < 3)
            {
                tagMarkBytes[index] = buffer[index];
                index++;
            }
            // A file that does not end in "TAG" has no ID3v1 block: its fields are left as they are.
            if (Encoding.ASCII.GetString(tagMarkBytes) != "TAG")
            {
                header.hasID3Tag = false;
                return;
            }
            index = 3;
            while (index < 33)
            {
                titleBytes[index - 3] = buffer[index];
                index++;
            }
            index = 33;
            while (index < 63)
            {
                artistBytes[index - 33] = buffer[index];
                index++;
            }
            index = 63;
            while (index < 93)
            {
                albumBytes[index - 63] = buffer[index];
                index++;
            }
            index = 93;
            while (index < 97)
            {
                yearBytes[index - 93] = buffer[index];
                index++;
            }
            index = 97;
            while (index < 125)
            {
                commentBytes[index - 97] = buffer[index];
                index++;
            }
            header.id3Title = byteToString(titleBytes);
            header.id3Artist = byteToString(artistBytes);
            header.id3Album = byteToString(albumBytes);
            header.id3Year = byteToString(yearBytes);
            header.id3Comment = byteToString(commentBytes);
            // Byte 125 is not read: the 28-byte comment leaves it as the separator before the
            // track number in the ID3v1.1 layout.
            header.id3TrackNumber = buffer[126];
            header.id3Genre = buffer[127];
            header.hasID3Tag = true;
        }

        public static void WriteHeader(string path, MP3 header)
        {
            byte[] tagByteArray = new byte[128];
            // Each text is cut to its field width in characters, and the cut value is stored back
            // into the caller's MP3; CopyInfo then also clips the encoded bytes, since a GB2312
            // character can take two bytes.
            if ((header.id3Title != null) && (header.id3Title.Length > 30))
            {
                header.id3Title = header.id3Title.Substring(0, 30);
            }
            if ((header.id3Artist != null) && (header.id3Artist.Length > 30))
            {
                header.id3Artist = header.id3Artist.Substring(0, 30);
            }
            if ((header.id3Album != null) && (header.id3Album.Length > 30))
            {
                header.id3Album = header.id3Album.Substring(0, 30);
            }
            if ((header.id3Year != null) && (header.id3Year.Length > 4))
            {
                header.id3Year = header.id3Year.Substring(0, 4);
            }
            if ((header.id3Comment != null) && (header.id3Comment.Length > 28))
            {
                header.id3Comment = header.id3Comment.Substring(0, 28);
            }
            for (int i = 0; i < tagByteArray.Length; i++)
            {
                tagByteArray[i] = 0;
            }
            Encoding instEncoding = Encoding.GetEncoding("GB2312");
            byte[] bytes = instEncoding.GetBytes("TAG");
            Array.Copy(bytes, 0, tagByteArray, 0, bytes.Length);
            CopyInfo(tagByteArray, header.id3Title, instEncoding, 3, 30);
            CopyInfo(tagByteArray, header.id3Artist, instEncoding, 33, 30);
            CopyInfo(tagByteArray, header.id3Album, instEncoding, 63, 30);
            CopyInfo(tagByteArray, header.id3Year, instEncoding, 93, 4);
            CopyInfo(tagByteArray, header.id3Comment, instEncoding, 97, 28);
            tagByteArray[126] = header.id3TrackNumber;
            tagByteArray[127] = header.id3Genre;
            // FileMode.Open needs the file to exist already, and the block is written in place
            // without truncating the rest of the file.
            FileStream stream = new FileStream(path, FileMode.Open);
            try
            {
                if (header.hasID3Tag)
                {
                    // Overwriting treats the last 128 bytes as the old tag, while with hasID3Tag
                    // false the block is appended and the file grows by 128 bytes.
                    stream.Seek(-128L, SeekOrigin.End);
                }
                else
                {
                    stream.Seek(0L, SeekOrigin.End);
                }
                stream.Write(tagByteArray, 0, 128);
            }
            finally
            {
                stream.Close();
            }
        }

        /// <summary>
        /// Copies at most length encoded bytes to the field's offset, and null leaves the field all
        /// zero; e.g. a title of Hello fills offsets 3 to 7, and offsets 8 to 32 stay zero, which
        /// byteToString later reads as the end.
        /// </summary>
        private static void CopyInfo(byte[] tagByteArray, string info, Encoding instEncoding, int index, int length)
        {
            if (info != null)
            {
                byte[] bytes = instEncoding.GetBytes(info);
                Array.Copy(bytes, 0, tagByteArray, index, Math.Min(bytes.Length, length));
            }
        }

        /// <summary>
        /// Decodes a field as GB2312 and cuts it at the first NUL so the zero padding is dropped;
        /// e.g. the bytes of Abc followed by zeros give Abc, and a field with no zero keeps its
        /// full length.
        /// </summary>
        private static string byteToString(byte[] b)
        {
            Encoding encoding = Encoding.GetEncoding("GB2312");
            string s = encoding.GetString(b);
            return s.Substring(0, (s.IndexOf('\0') < 0) ? s.Length : s.IndexOf('\0'));
        }
    }
}
