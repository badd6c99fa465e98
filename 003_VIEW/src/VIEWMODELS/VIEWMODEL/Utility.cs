/*
 * Formats a size for display, treating the input as kilobytes and dividing by 1024 for each step
 * up to MB, GB or TB.
 */
using System;

namespace VIEWMODELS.VIEWMODEL
{
    public class Utility
    {
        ///<para> 文件大小有单位轉換 </para>
        public string strFileSizeUnit(long _lFilesize)
        {
            string strFileSize = "";
            // Each branch truncates to two decimals through the int cast rather than rounding.
            // Because the tests use a strict >, exactly 1024 stays "1024 KB", while 1536 gives 1.5
            // MB.
            if (_lFilesize > (Int64)1073741824)  //TB
            {
                double lFileSize = ((int)(_lFilesize / 1073741824.0 * 100)) / 100.0;
                strFileSize = lFileSize + " TB";
            }
            else if (_lFilesize > (Int64)1048576)  //GB
            {
                double lFileSize = ((int)(_lFilesize / 1048576.0 * 100)) / 100.0;
                strFileSize = lFileSize + " GB";
            }
            else if (_lFilesize > (Int64)1024)   //MB
            {
                double lFileSize = ((int)(_lFilesize / 1024.0 * 100)) / 100.0;
                strFileSize = lFileSize + " MB";
            }
            else
            {
                strFileSize = _lFilesize + " KB";
            }
            return strFileSize;
        }
    }
}
