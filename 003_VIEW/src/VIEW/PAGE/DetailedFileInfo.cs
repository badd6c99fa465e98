/*
 * Pairs an integer ID with a string value; both can be changed after construction.
 */
namespace VIEW.PAGE
{
    public class DetailedFileInfo
    {
        private int iID = 0;

        public int ID
        {
            get { return iID; }
            set
            {
                iID = value;
            }
        }

        private string sValue = "";

        public string Value
        {
            get { return sValue; }
            set
            {
                sValue = value;
            }

        }
        /// <summary>
        /// Sets the backing fields directly, so the "" default is always replaced by the passed
        /// Value, which may be null.
        /// </summary>
        public DetailedFileInfo(int ID, string Value)
        {
            iID = ID;
            sValue = Value;
        }
    }
}
