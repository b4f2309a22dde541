/*
 * Turns Windows shell icons into WPF ImageSource objects. Each public method picks a size and a
 * lookup mode and forwards to GetIcon. GetIcon asks SHGetFileInfo for an icon handle, clones it
 * into a System.Drawing.Icon, releases the shell's handle and converts the clone to a bitmap
 * source. Methods that pass UseFileAttributes describe the item by a name plus a fixed attribute,
 * so nothing on disk is read, while the others look up a real path. A failed lookup comes back as
 * null.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

public static class GetFileIconHelper
{
    #region small icons
    /// <summary>
    /// The string "folder" is only a placeholder path: with UseFileAttributes and the directory
    /// attribute, the shell returns its generic folder icon.
    /// </summary>
    public static ImageSource GetSmallFolderIcon() => GetIcon("folder", SHGFI.SmallIcon | SHGFI.UseFileAttributes, true);
    #endregion

    #region large icons
    /// <summary>
    /// LargeIcon is zero in the enum, so leaving out SmallIcon is what selects the large size, here
    /// and in the other large-icon methods.
    /// </summary>
    public static ImageSource GetLargeFolderIcon() => GetIcon("folder", SHGFI.UseFileAttributes, true);
    #endregion

    #region small icons
    /// <summary>
    /// Without UseFileAttributes the shell reads fileName as an actual path.
    /// </summary>
    public static ImageSource GetSmallIcon(string fileName) => GetIcon(fileName, SHGFI.SmallIcon);

    /// <summary>
    /// Example: ".txt" gives SmallIcon | UseFileAttributes = 0x11, and GetIcon ORs in 0x100 to send
    /// 0x111.
    /// </summary>
    public static ImageSource GetSmallIconFromExtension(string extension)
        => GetIcon(extension, SHGFI.SmallIcon | SHGFI.UseFileAttributes);
    #endregion

    #region large icons
    public static ImageSource GetLargeIcon(string fileName) => GetIcon(fileName, SHGFI.LargeIcon);

    public static ImageSource GetLargeIconFromExtension(string extension)
        => GetIcon(extension, SHGFI.UseFileAttributes);
    #endregion

    // get icons
    private static ImageSource ToImageSource(Icon icon)
    {
        return Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
    }

    private static ImageSource GetIcon(string fileName, SHGFI flags, bool isFolder = false)
    {
        const uint FILE_ATTRIBUTE_NORMAL = 0x00000080, FILE_ATTRIBUTE_DIRECTORY = 0x00000010;

        var shfi = new SHFILEINFO();
        // 0x100 equals SHGFI.Icon in the enum and is added to every call, so an icon handle is
        // always requested. The return value is discarded, and success is judged only by hIcon.
        _ = Win32.SHGetFileInfo(fileName, isFolder ? FILE_ATTRIBUTE_DIRECTORY : FILE_ATTRIBUTE_NORMAL, ref shfi, (uint)Marshal.SizeOf(shfi),
            0x100 | (uint)flags);
        if (shfi.hIcon == IntPtr.Zero)
        {
            return null;
        }

        // The caller must release the handle filled in by SHGetFileInfo. The icon is therefore
        // cloned before DestroyIcon, and only the clone is converted and then disposed.
        var iconCopy = (Icon)Icon.FromHandle(shfi.hIcon).Clone();
        _ = Win32.DestroyIcon(shfi.hIcon);
        var source = ToImageSource(iconCopy);
        iconCopy.Dispose();
        return source;
    }

    // dll import & external
    private class Win32
    {
        [DllImport("shell32.dll", EntryPoint = "SHGetFileInfo")]
        public static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbSizeFileInfo, uint uFlags);

        [DllImport("User32.dll", EntryPoint = "DestroyIcon")]
        public static extern int DestroyIcon(IntPtr hIcon);
    }

    // struct
    private struct SHFILEINFO
    {
        public IntPtr hIcon;
        public IntPtr iIcon;
        public uint dwAttributes;

        /// <summary>
        /// ByValTStr with SizeConst makes these fixed-length buffers inside the struct, so
        /// Marshal.SizeOf(shfi) counts them in the size passed to the shell.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string szDisplayName;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
        public string szTypeName;
    }

    [Flags]
    private enum SHGFI
    {
        /// <summary>get icon</summary>
        Icon = 0x000000100,

        /// <summary>get display name</summary>
        DisplayName = 0x000000200,

        /// <summary>get type name</summary>
        TypeName = 0x000000400,

        /// <summary>get attributes</summary>
        Attributes = 0x000000800,

        /// <summary>get icon location</summary>
        IconLocation = 0x000001000,

        /// <summary>return exe type</summary>
        ExeType = 0x000002000,

        /// <summary>get system icon index</summary>
        SysIconIndex = 0x000004000,

        /// <summary>put a link overlay on icon</summary>
        LinkOverlay = 0x000008000,

        /// <summary>show icon in selected state</summary>
        Selected = 0x000010000,

        /// <summary>get only specified attributes</summary>
        Attr_Specified = 0x000020000,

        /// <summary>get large icon</summary>
        LargeIcon = 0x000000000,

        /// <summary>get small icon</summary>
        SmallIcon = 0x000000001,

        /// <summary>get open icon</summary>
        OpenIcon = 0x000000002,

        /// <summary>get shell size icon</summary>
        ShellIconSize = 0x000000004,

        /// <summary>pszPath is a pidl</summary>
        PIDL = 0x000000008,

        /// <summary>use passed dwFileAttribute</summary>
        UseFileAttributes = 0x000000010,

        /// <summary>apply the appropriate overlays</summary>
        AddOverlays = 0x000000020,

        /// <summary>Get the index of the overlay</summary>
        OverlayIndex = 0x000000040,
    }
}
