/*
 * Stores and prunes live-editing thumbnail images in a database at a fixed path. Each method opens
 * its own ThumbnailDBSchema context from m_strDbPath and disposes it before returning, so no
 * context is held between calls. Rows are stamped with local time on save, and a time argument
 * then splits the table: the read returns a row at or after it, the delete removes rows before it.
 * Any exception is logged and turned into false, null or no action.
 */
using System;
using System.Linq;


namespace DorteRo.Database
{
    internal sealed class DorviTecThumbnailDatabase : IAVerThumbnailDatabase
    {
        readonly String m_strDbPath;

        internal DorviTecThumbnailDatabase(String strDbPath)
        {
            m_strDbPath = strDbPath;
        }

        /// <summary>
        /// Inserts one row holding the given bytes and the current local time, committed by
        /// SubmitChanges; returns true only if the commit did not throw.
        /// </summary>
        public bool SaveLiveEditingThumbnail(byte[] ImgBuffer)
        {
            using (var DB = ThumbnailDBSchema.CreateInstance(m_strDbPath))
            {
                try
                {
                    DateTime tNow = new DateTime();
                    tNow = System.DateTime.Now;

                    var oInfo = new LiveEditingThumbnail();
                    oInfo.Thumbnail = ImgBuffer;
                    oInfo.ImgSavingTime = tNow;
                    DB.LiveEditingThumbnail.InsertOnSubmit(oInfo);
                    DB.SubmitChanges();
                    return true;
                }
                catch (Exception ex)
                {
                    DorviTecDebug.Log("error:{0}", ex);
                    return false;
                }
            }
        }

        /// <summary>
        /// Returns the first row the query yields whose saving time is not earlier than
        /// tSavingTime; no ordering is applied, so with several matches the row chosen is whatever
        /// comes first. Returns null when nothing matches or the query throws.
        /// </summary>
        public LiveEditingThumbnail GetLiveEditingThumbnail(DateTime tSavingTime)
        {
            var DB = ThumbnailDBSchema.CreateInstance(m_strDbPath);
            using (DB)
            {
                try
                {
                    var oThumbnail = DB.LiveEditingThumbnail.Where(x => (x.ImgSavingTime >= tSavingTime)).FirstOrDefault();
                    if (oThumbnail != null)
                    {
                        return oThumbnail;
                    }
                }
                catch (Exception ex)
                {
                    DorviTecDebug.Log("error:{0}", ex);
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Marks every row saved strictly before tSavingTime for deletion and commits them in one
        /// SubmitChanges; a row stamped exactly at tSavingTime is kept.
        /// </summary>
        public void DeleteLiveEditingThumbnails(DateTime tSavingTime)
        {
            var DB = ThumbnailDBSchema.CreateInstance(m_strDbPath);
            using (DB)
            {
                try
                {
                    var oThumbnail = DB.LiveEditingThumbnail.Where(x => (x.ImgSavingTime < tSavingTime));
                    if (oThumbnail != null)
                    {
                        foreach(LiveEditingThumbnail oInfo in oThumbnail)
                        {
                            DB.LiveEditingThumbnail.DeleteOnSubmit(oInfo);
                        }
                        DB.SubmitChanges();
                    }
                }
                catch (Exception ex)
                {
                    DorviTecDebug.Log("error:{0}", ex);
                }
            }
        }
    }
}
