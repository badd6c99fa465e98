/*
 * Represents one scene template: its name, last resolution, active child index and a list of child
 * entries that it owns and disposes. The hotkey settings are persisted per template through the
 * registry manager, keyed by STIndex. Assigning STIndex reloads the three hotkey strings stored
 * for that index. Each hotkey setter writes straight back to the registry, and a non-empty Hotkey
 * also sends an analytics event. STIndex should therefore be set before any hotkey property, or
 * the values are saved under whatever index is current.
 */
using System;
using System.Collections.Generic;

namespace MODEL
{
    class CSceneTemplateModel : DorteRo.UTIL.IDisposableBase
    {
        /// <summary>
        /// Guards Dispose(bool) so a second call, or the finalizer after a manual dispose, does
        /// nothing.
        /// </summary>
        private bool m_disposed = false;
        #region Properities
        /// <summary>
        /// The getter returns the live list, so callers add and remove children directly; after
        /// disposal it returns null.
        /// </summary>
        public List<CSceneTemplateChild> listSTContainer 
        {
            get { return m_listContainer; }
        }
        public string STName
        {
            get { return m_strSTName; }
            set { m_strSTName = value; }
        }
        public string STLastResolution
        {
            get { return m_strSTLastResolution; }
            set { m_strSTLastResolution = value; }
        }
        /// <summary>
        /// Read-only, and nothing in this class assigns the backing field, so it stays true.
        /// </summary>
        public bool CanDelete
        {
            get { return m_bCanDelete; }
        }
        public int STIndex
        {
            get { return m_nSTIndex; }
            set 
            { 
                // The field is set first because the registry reads below use the STIndex getter.
                m_nSTIndex = value;
                // Each value is assigned only when the registry returns a string, so a missing
                // entry leaves the previous template's value in place.
                string tmpHotkey = RECentral.REGISTRY.CRegistryManager.Singleton.RegSceneTemplate.GetSceneTemplateInfo(STIndex, RECentral.REGISTRY.SCENETEMPLATEATTRIBUTE.SCENETEMPLETEHOTKEY) as string;
                if(null != tmpHotkey)
                {
                    // Going through the property rather than the field means that loading also
                    // re-saves the value under the same index and, when it is non-empty, sends the
                    // analytics event.
                    Hotkey = tmpHotkey;
                }
                tmpHotkey = RECentral.REGISTRY.CRegistryManager.Singleton.RegSceneTemplate.GetSceneTemplateInfo(STIndex, RECentral.REGISTRY.SCENETEMPLATEATTRIBUTE.SCENETEMPLETEHOTKEYVALUE) as string;
                if (null != tmpHotkey)
                {
                    HotkeyValue = tmpHotkey;
                }
                tmpHotkey = RECentral.REGISTRY.CRegistryManager.Singleton.RegSceneTemplate.GetSceneTemplateInfo(STIndex, RECentral.REGISTRY.SCENETEMPLATEATTRIBUTE.SCENETEMPLETEHOTKEYMODIFIER) as string;
                if (null != tmpHotkey)
                {
                    HotkeyModifier = tmpHotkey;
                }
            }
        }
        public int STActiveChild
        {
            get { return m_nSTActiveChild; }
            set { m_nSTActiveChild = value; }
        }
        public string Hotkey
        {
            get { return m_strHotKey; }
            set { m_strHotKey = value;
                try
                {
                    // The analytics event is sent only for a non-empty hotkey, so clearing a
                    // hotkey is saved without an event.
                    if (!string.IsNullOrEmpty(m_strHotKey))
                    {
                        Controllayer.CControllayer.Singleton.Ga4Controller.SendGaFunction(Controllayer.USER_COLLECT_API.GA_FUNCTION_ACTION.GA_FUNCTION_ACTION_UI_SCENE_hotkey_enable, Controllayer.USER_COLLECT_API.GA_FUNCTION_DETIAL.GA_FUNCTION_DETIAL_NULL);
                    }
                }catch(Exception ex)
                {
                    // A failure in the analytics call is logged and swallowed so that the registry
                    // save below still happens.
                    DorteRo.DorviTecDebug.Log(ex.Message);
                }
                // The save runs for every assignment, including null or empty values.
                RECentral.REGISTRY.CRegistryManager.Singleton.RegSceneTemplate.SaveSceneTemplateInfo(STIndex, RECentral.REGISTRY.SCENETEMPLATEATTRIBUTE.SCENETEMPLETEHOTKEY, m_strHotKey);
            }
        }
        public string HotkeyValue
        {
            get { return m_strHotkeyValue; }
            // Saved under the current STIndex on every assignment, like Hotkey but without an
            // analytics event.
            set { m_strHotkeyValue = value; RECentral.REGISTRY.CRegistryManager.Singleton.RegSceneTemplate.SaveSceneTemplateInfo(STIndex, RECentral.REGISTRY.SCENETEMPLATEATTRIBUTE.SCENETEMPLETEHOTKEYVALUE, m_strHotkeyValue); }
        }
        public string HotkeyModifier
        {
            get { return m_strHotkeyModifier; }
            set { m_strHotkeyModifier = value; RECentral.REGISTRY.CRegistryManager.Singleton.RegSceneTemplate.SaveSceneTemplateInfo(STIndex, RECentral.REGISTRY.SCENETEMPLATEATTRIBUTE.SCENETEMPLETEHOTKEYMODIFIER, m_strHotkeyModifier); }
        }
        #endregion
        #region Member
        private List<CSceneTemplateChild> m_listContainer = new List<CSceneTemplateChild>();
        private bool m_bCanDelete = true;
        private string m_strSTName = string.Empty;
        private string m_strSTLastResolution = string.Empty;
        private int m_nSTIndex;
        private int m_nSTActiveChild;

        private string m_strHotKey;
        private string m_strHotkeyValue;
        private string m_strHotkeyModifier;
        #endregion

        #region override Dispose()
        protected override void Dispose(bool disposing)
        {
            // Disposing twice is a no-op.
            if (m_disposed)
            {
                return;
            }
            if (disposing)
            {
                // Each child is disposed and removed from the front until the list is empty, then
                // the list itself is dropped; afterwards listSTContainer returns null.
                while (m_listContainer.Count > 0)
                {
                    m_listContainer[0].Dispose();
                    m_listContainer[0] = null;
                    m_listContainer.RemoveAt(0);
                }
                m_listContainer = null;
            }
            m_disposed = true;
        }
        ~CSceneTemplateModel()
        {
            // The finalizer passes false, so only m_disposed is set and the children are left
            // untouched.
            Dispose(false);
        }
        #endregion
    }
}
