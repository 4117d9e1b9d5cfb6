using System;

namespace NortaVio.DSS.Common.Cryptography.Native;

/// <summary>
/// Специальная реализация SafeHandle, где завершение работы с ресурсом обеспечивается самим ресурсом, а не GC.
/// </summary>
public sealed class SafeCertStoreHandleNoRelease : SafeCertStoreHandle
{
    /// <summary>
    /// Инициализирует экземпляр класса в соответствии с переданными параметрами.
    /// </summary>
    /// <param name="handle">
    /// Дискриптор ресурса.
    /// </param>
    /// <param name="isOwner">
    /// Указывает ли непосредственно экземпляр класса быть владельцем ресурса.
    /// </param>
    public SafeCertStoreHandleNoRelease(IntPtr handle, bool isOwner) : 
        base(handle, isOwner)
    {
    }

    /// <summary>
    /// Инициализирует экземпляр класса в соответствии с переданными параметрами.
    /// </summary>
    public SafeCertStoreHandleNoRelease()
    {
    }

    /// <inheritdoc />
    protected override bool ReleaseHandle()
    {
        // Flags of zero only drop this reference to the store, so the store stays open while other
        // references to it remain.
        bool result = NativeMethods.CertCloseStore(handle, 0);
        // Zeroing the field leaves no pointer to the closed store on this instance.
        SetHandle(IntPtr.Zero);
        // A false result reports the failed close to the SafeHandle runtime.
        return result;
    }
}
