/*
 * Acts as a bindable combo box entry: displayed content, a name, three tag slots that identify the
 * item, a modified flag and an enabled flag. Each setter stores its value and raises a change
 * notification. IsTagEqualTo lets callers match two entries by their tags rather than by instance.
 */
using System.Windows.Forms;

namespace VIEWMODELS.VMPARAMETER
{
    public partial class ComboBoxItemData : VIEWMODELS.VIEWMODEL.ViewModel
    {
        public object Content
        {
            get { return m_objContent; }
            set
            {
                // Objects compare by reference here, so assigning an equal but separately boxed
                // value still counts as a change and sends a notification.
                if (m_objContent == value)
                {
                    return;
                }

                m_objContent = value;
                OnPropertyChanged("Content");

            }
        }
        public object Tag
        {
            get { return m_objTag; }
            set
            {
                if (m_objTag == value)
                    return;
                m_objTag = value;
                OnPropertyChanged("Tag");

            }
        }
        public object Tag2
        {
            get
            {
                return m_objTag2;
            }
            set
            {
                if (m_objTag2 == value)
                    return;
                m_objTag2 = value;
                OnPropertyChanged("Tag2");

            }
        }
        public object Tag3
        {
            get
            {
                return m_objTag3;
            }
            set
            {
                if (m_objTag3 == value)
                    return;
                m_objTag3 = value;
                OnPropertyChanged("Tag3");

            }
        }
        public bool bModified
        {
            get { return m_bModified; }
            set
            {
                if (m_bModified == value)
                    return;
                // Changing the flag either way replaces the content with its string form. It then
                // raises Content rather than bModified, so the bound item text refreshes.
                m_bModified = value;
                if (m_objContent != null)
                    m_objContent = m_objContent.ToString();
                OnPropertyChanged("Content");
            }
        }
        public object Name
        {
            get { return m_objName; }
            set
            {
                if (m_objName == value)
                    return;
                m_objName = value;
                OnPropertyChanged("Name");
            }
        }

		/// <summary>
		/// Items start enabled until a caller clears this flag.
		/// </summary>
		private bool m_bIsEnableItem=true;
        public bool bIsEnableItem
        {
            get { return m_bIsEnableItem; }
            set
            {
                if (m_bIsEnableItem == value)
                    return;
                m_bIsEnableItem = value;
                OnPropertyChanged("bIsEnableItem");
            }
        }


        /// <summary>
        /// Matches on the three tags only and ignores Content and Name. Each pair must be both null
        /// or have the same ToString text, so an int 5 and the string "5" match. A null target
        /// gives false, and any exception from ToString also leaves the result false.
        /// </summary>
        public bool IsTagEqualTo(ComboBoxItemData target)
        {
            bool bIsEqual = false;
            try
            {
                bIsEqual = (this == null && target == null) ? true :
                    ((this != null && target != null) &&
                    ((target.Tag == null && Tag == null) || (target.Tag != null && Tag != null && Tag.ToString() == target.Tag.ToString())) &&
                    ((target.Tag2 == null && Tag2 == null) || (target.Tag2 != null && Tag2 != null && Tag2.ToString() == target.Tag2.ToString())) &&
                    ((target.Tag3 == null && Tag3 == null) || (target.Tag3 != null && Tag3 != null && Tag3.ToString() == target.Tag3.ToString())));
            }
            catch
            { }
            return bIsEqual;
        }

        private object m_objContent;
        private object m_objTag;
        private object m_objTag2;
        private object m_objTag3;
        private bool m_bModified;
        private object m_objName;
    }
}
