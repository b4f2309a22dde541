/*
 * Keeps one login per portal account in the Windows Credential Manager as a generic credential
 * that persists on the local machine. Each public method builds the same target name from the
 * account id and goes through Read or the private Write. A credential that exists counts as
 * enabled, even if its password is empty. A missing credential reads as null, while any other
 * Win32 failure is thrown as a Win32Exception.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Oms.Desktop;

internal sealed record StoredLogin(string User, string Password);

internal static class PortalCredentialVault
{
    const uint CredTypeGeneric = 1;
    const uint PersistLocalMachine = 2;
    /// <summary>
    /// Win32 error that CredRead and CredDelete report when no credential exists for the target;
    /// Read and Disable treat it as an ordinary outcome, not a failure.
    /// </summary>
    const int ErrorNotFound = 1168;

    /// <summary>
    /// Field order and types must match the native credential structure exactly, because the struct
    /// is marshalled sequentially to and from CredWrite and CredRead.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    struct Credential
    {
        public uint Flags, Type; public string TargetName, Comment; public System.Runtime.InteropServices.ComTypes.FILETIME LastWritten;
        public uint CredentialBlobSize; public nint CredentialBlob; public uint Persist, AttributeCount; public nint Attributes; public string TargetAlias, UserName;
    }

    [DllImport("advapi32.dll", EntryPoint = "CredWriteW", CharSet = CharSet.Unicode, SetLastError = true)] static extern bool CredWrite(ref Credential credential, uint flags);
    [DllImport("advapi32.dll", EntryPoint = "CredReadW", CharSet = CharSet.Unicode, SetLastError = true)] static extern bool CredRead(string target, uint type, uint flags, out nint credential);
    [DllImport("advapi32.dll", EntryPoint = "CredDeleteW", CharSet = CharSet.Unicode, SetLastError = true)] static extern bool CredDelete(string target, uint type, uint flags);
    [DllImport("advapi32.dll", EntryPoint = "CredFree")] static extern void CredFree(nint buffer);
    /// <summary>
    /// Every account gets its own target under a shared prefix, so account "42" is stored as "OMS
    /// Seller Portal/42".
    /// </summary>
    static string Target(string accountId) => "OMS Seller Portal/" + accountId;
    public static bool IsEnabled(string accountId) => Read(accountId) is not null;
    public static StoredLogin? Read(string accountId)
    {
        // On failure the pointer is not used, and only the not-found code is turned into null.
        if (!CredRead(Target(accountId), CredTypeGeneric, 0, out var ptr))
        {
            var code = Marshal.GetLastWin32Error();
            if (code == ErrorNotFound) return null;
            throw new Win32Exception(code);
        }
        try
        {
            // The native buffer belongs to the credential API and must go back through CredFree in
            // the finally block once the fields are copied out.
            var credential = Marshal.PtrToStructure<Credential>(ptr);
            // The blob size is counted in bytes of UTF-16, so halving it gives the character
            // count: a 6-byte blob yields a 3-character password.
            var password = credential.CredentialBlobSize > 0 && credential.CredentialBlob != 0
                ? Marshal.PtrToStringUni(credential.CredentialBlob, (int)credential.CredentialBlobSize / 2) ?? "" : "";
            return new StoredLogin(credential.UserName ?? "", password);
        }
        finally { CredFree(ptr); }
    }
    public static void Enable(string accountId, string user)
    {
        // Creates an entry with an empty password only when none exists, so a stored password is
        // never overwritten.
        if (Read(accountId) is null) Write(accountId, user, "");
    }
    public static void Save(string accountId, string user, string password)
    {
        // A blank user keeps the stored user, and an empty password keeps the stored password;
        // without an existing entry both fall back to "".
        var current = Read(accountId);
        Write(accountId, string.IsNullOrWhiteSpace(user) ? current?.User ?? "" : user.Trim(),
            string.IsNullOrEmpty(password) ? current?.Password ?? "" : password);
    }
    public static void Disable(string accountId)
    {
        // Deleting a credential that does not exist succeeds quietly, so Disable can be called
        // more than once.
        if (CredDelete(Target(accountId), CredTypeGeneric, 0)) return;
        var code = Marshal.GetLastWin32Error();
        if (code != ErrorNotFound) throw new Win32Exception(code);
    }
    private static void Write(string accountId, string user, string password)
    {
        var blob = nint.Zero;
        try
        {
            // No unmanaged buffer is allocated for an empty password, so the blob stays zero with
            // a size of 0.
            if (password.Length > 0) blob = Marshal.StringToCoTaskMemUni(password);
            var credential = new Credential
            {
                Type = CredTypeGeneric, TargetName = Target(accountId), UserName = user,
                Persist = PersistLocalMachine, CredentialBlob = blob, CredentialBlobSize = (uint)(password.Length * 2)
            };
            // Whether the call succeeds or throws, the finally block zeroes the password copy
            // before freeing it.
            if (!CredWrite(ref credential, 0)) throw new Win32Exception(Marshal.GetLastWin32Error());
        }
        finally { if (blob != 0) Marshal.ZeroFreeCoTaskMemUnicode(blob); }
    }
}
