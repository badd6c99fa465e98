using System;

namespace DorteRo.Database
{
    /// <summary>
    /// The live-editing thumbnails database: frames of the recording being made, stamped with the time they were saved.
    /// </summary>
    internal sealed class ThumbnailDatabase : FileDataContext
    {
        internal static readonly String[] s_strTables = { "LiveEditingThumbnail" };

        internal ThumbnailDatabase(String strDbPath) : base(strDbPath)
        {
            LiveEditingThumbnail = AddTable<LiveEditingThumbnail>("ThumbnailIndex");
        }

        public Table<LiveEditingThumbnail> LiveEditingThumbnail { get; private set; }
    }

    internal static class ThumbnailDBSchema
    {
        internal static ThumbnailDatabase CreateInstance(String strDbPath)
        {
            return new ThumbnailDatabase(strDbPath);
        }

        /// <summary>
        /// Creates the thumbnails database file, or adds to an existing one the tables it lacks.
        /// </summary>
        internal static void AdjustDb(String strDbPath)
        {
            FileDataContext.AdjustDb(strDbPath, ThumbnailDatabase.s_strTables);
        }
    }

    public class LiveEditingThumbnail
    {
        public int ThumbnailIndex { get; set; }
        public byte[] Thumbnail { get; set; }
        public DateTime ImgSavingTime { get; set; }
    }

    public interface IAVerThumbnailDatabase
    {
        bool SaveLiveEditingThumbnail(byte[] ImgBuffer);
        LiveEditingThumbnail GetLiveEditingThumbnail(DateTime tSavingTime);
        void DeleteLiveEditingThumbnails(DateTime tSavingTime);
    }
}
