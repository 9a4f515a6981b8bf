/*
 * Reads and sets whether a Windows Forms window's Close command is enabled, through user32 calls
 * on the window's system menu. The constructor captures the form's window handle once. Writes to
 * CloseEnabled go to EnableMenuItem on the SC_CLOSE item. Reads scan the menu for an item whose
 * identifier is SC_CLOSE and inspect its state bits.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Peltator.Api.UI.InternalThread
{
    internal class EnableCloseMenu
    {
        #region Constants.

        const uint MF_INSERT = 0x00000000;
        const uint MF_CHANGE = 0x00000080;
        const uint MF_APPEND = 0x00000100;
        const uint MF_DELETE = 0x00000200;
        const uint MF_REMOVE = 0x00001000;

        const uint MF_BYCOMMAND = 0x00000000;
        const uint MF_BYPOSITION = 0x00000400;

        const uint MF_SEPARATOR = 0x00000800;

        const uint MF_ENABLED = 0x00000000;
        const uint MF_GRAYED = 0x00000001;
        const uint MF_DISABLED = 0x00000002;

        const uint MF_UNCHECKED = 0x00000000;
        const uint MF_CHECKED = 0x00000008;
        const uint MF_USECHECKBITMAPS = 0x00000200;

        const uint MF_STRING = 0x00000000;
        const uint MF_BITMAP = 0x00000004;
        const uint MF_OWNERDRAW = 0x00000100;

        const uint MF_POPUP = 0x00000010;
        const uint MF_MENUBARBREAK = 0x00000020;
        const uint MF_MENUBREAK = 0x00000040;

        const uint MF_UNHILITE = 0x00000000;
        const uint MF_HILITE = 0x00000080;
        
        const uint MF_DEFAULT = 0x00001000;
        const uint MF_SYSMENU = 0x00002000;
        const uint MF_HELP = 0x00004000;
        const uint MF_RIGHTJUSTIFY = 0x00004000;

        const uint MF_MOUSESELECT = 0x00008000;
        const uint MF_END = 0x00000080;

        const uint MFT_STRING = MF_STRING;
        const uint MFT_BITMAP = MF_BITMAP;
        const uint MFT_MENUBARBREAK = MF_MENUBARBREAK;
        const uint MFT_MENUBREAK = MF_MENUBREAK;
        const uint MFT_OWNERDRAW = MF_OWNERDRAW;
        const uint MFT_RADIOCHECK = 0x00000200;
        const uint MFT_SEPARATOR = MF_SEPARATOR;
        const uint MFT_RIGHTORDER = 0x00002000;
        const uint MFT_RIGHTJUSTIFY = MF_RIGHTJUSTIFY;

        const uint MFS_GRAYED = 0x00000003;
        const uint MFS_DISABLED = MFS_GRAYED;
        const uint MFS_CHECKED = MF_CHECKED;
        const uint MFS_HILITE = MF_HILITE;
        const uint MFS_ENABLED = MF_ENABLED;
        const uint MFS_UNCHECKED = MF_UNCHECKED;
        const uint MFS_UNHILITE = MF_UNHILITE;
        const uint MFS_DEFAULT = MF_DEFAULT;

        const uint MIIM_STATE = 0x00000001;
        const uint MIIM_ID = 0x00000002;
        const uint MIIM_SUBMENU = 0x00000004;
        const uint MIIM_CHECKMARKS = 0x00000008;
        const uint MIIM_TYPE = 0x00000010;
        const uint MIIM_DATA = 0x00000020;

        /// <summary>
        /// System command identifier of the window menu's Close item; both paths locate the item by
        /// this identifier rather than by position.
        /// </summary>
        const uint SC_CLOSE = 0x0000F060;

        #endregion

        #region Structures and enums.

        /// <summary>
        /// Managed mirror of the Win32 MENUITEMINFO layout, filled by GetMenuItemInfo; field order
        /// matters for marshaling.
        /// </summary>
        private struct MENUITEMINFO
        {
            public uint cbSize;
            public uint fMask;
            public uint fType;
            public uint fState;
            public Int32 wID;
            public IntPtr hSubMenu;
            public IntPtr hbmpChecked;
            public IntPtr hbmpUnchecked;
            public IntPtr dwItemData;
            public string dwTypeData;
            public uint cch;
            public IntPtr hbmpItem;
        }

        #endregion

        #region Dll wrapped functions.

        [DllImport("user32.dll", EntryPoint = "GetSystemMenu")]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd,
          bool bRevert);

        [DllImport("user32.dll", EntryPoint = "EnableMenuItem")]
        private static extern bool EnableMenuItem(IntPtr hMenu,
          uint uIDEnableItem,
          uint uEnable);

        [DllImport("user32.dll", EntryPoint = "GetMenuItemInfo")]
        private static extern bool GetMenuItemInfo(IntPtr hMenu,
          uint uItem,
          bool fByPosition,
          ref MENUITEMINFO lpmii);

        [DllImport("user32.dll", EntryPoint = "GetMenuItemCount")]
        private static extern Int32 GetMenuItemCount(IntPtr hMenu);

        #endregion

        #region Private fields.

        /// <summary>
        /// Window handle taken from the form at construction; every menu call goes through it.
        /// </summary>
        private IntPtr m_Handle;

        #endregion

        #region Constructor.

        public EnableCloseMenu(Form form)
        {
            if (form == null)
                throw new ArgumentNullException();

            // Reading Form.Handle creates the native window if it does not exist yet, so the
            // handle is valid from here on.
            this.m_Handle = form.Handle;
        }

        public IntPtr Handle
        {
            get
            {
                return this.m_Handle;
            }
            private set
            {
                this.m_Handle = value;
            }
        }

        /// <summary>
        /// Each get and set calls into user32, so the value is never cached and reflects changes
        /// made elsewhere.
        /// </summary>
        public bool CloseEnabled
        {
            get
            {
                return this.CloseBoxEnabled();
            }
            set
            {
                this.EnableCloseBox(value);
            }
        }

        #endregion

        #region Private implemented functions.

        private void EnableCloseBox(bool bEnable)
        {
            IntPtr hMenu;
            // Passing false for bRevert returns the window's own system menu for changing, rather
            // than restoring the default menu.
            hMenu = GetSystemMenu(this.m_Handle, false);
            // Disabling passes the value 3, which sets both the grayed (1) and disabled (2) bits;
            // enabling passes 0, which clears them.
            EnableMenuItem(hMenu, SC_CLOSE,
              bEnable ? MF_ENABLED : MFS_DISABLED);
        }

        private bool CloseBoxEnabled()
        {
            MENUITEMINFO mii;
            mii = new MENUITEMINFO();
            if (this.GetInfoAboutMenuCloseBox(
              GetSystemMenu(this.m_Handle, false), ref mii))
            {
                // Both bits must be set to report disabled: a state of 1 (grayed only) gives 1 & 3
                // = 1, which is not 3, so the item still counts as enabled.
                if ((mii.fState & MFS_DISABLED) == MFS_DISABLED)
                    return false;
                else
                    return true;
            }
            else
            {
                // When no item has the Close identifier, or the menu handle is zero, the close box
                // is reported as enabled.
                return true;
            }
        }

        /// <summary>
        /// Returns true only when an item with identifier SC_CLOSE is found. In that case mif holds
        /// that item's data. On false, mif may still hold data from the last item read.
        /// </summary>
        private bool GetInfoAboutMenuCloseBox(IntPtr hMenu,
          ref MENUITEMINFO mif)
        {
            bool result;
            result = false;
            if (hMenu != IntPtr.Zero)
            {
                int count;
                count = GetMenuItemCount(hMenu);
                // Walks positions from count - 1 down to 0 and stops at the first match. A count
                // of 0 means no iterations; GetMenuItemCount returns -1 on failure, which also
                // skips the loop.
                for (int index = count - 1; index >= 0; index--)
                {
                    // cbSize and fMask are set on every pass because the API needs them as input
                    // and the previous call may have overwritten fields of the same struct.
                    mif.cbSize = (uint)Marshal.SizeOf(typeof(MENUITEMINFO));
                    mif.fMask = MIIM_CHECKMARKS | MIIM_DATA | MIIM_ID |
                      MIIM_STATE | MIIM_SUBMENU | MIIM_TYPE;
                    mif.fType = 0;
                    mif.fState = 0;
                    mif.wID = 0;
                    // cch gives the text buffer size on input, matched by the 256-character buffer
                    // built on the next line.
                    mif.cch = 256;
                    mif.dwTypeData = string.Empty.PadLeft((int)mif.cch, '\0');
                    if (GetMenuItemInfo(hMenu, (uint)index, true, ref mif))
                    {
                        // The Int32 wID is compared with the uint constant 0xF060, which is 61536,
                        // so a plain numeric match works.
                        if (mif.wID == SC_CLOSE)
                        {
                            result = true;
                            break;
                        }
                    }
                }
            }
            return result;
        }

        #endregion
    }
}
