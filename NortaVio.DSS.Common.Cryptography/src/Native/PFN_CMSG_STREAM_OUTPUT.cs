using System;

namespace NortaVio.DSS.Common.Cryptography.Native
{
    /// <summary>
    /// Функция обратного вызова, предназначенная для потоковой передачи выходных данных при декодировании. Такая функция должна быть предоставлена приложением.
    /// </summary>
    /// <param name="pvArg">Произвольное значение, определенное приложением и  переданное как первый параметр функции CryptMsgUpdate.</param>
    /// <param name="pbData">Указатель на буфер, содержащий часть выходных данных.</param>
    /// <param name="cbData">Длина данных, содержащихся в буфере, указанным параметром pbData.</param>
    /// <param name="fFinal">TRUE, если это последняя часть выходных данных; FALSE, если остальная часть выходных данных должна быть предоставлена функции после обработки этой части.</param>
    /// <returns>Функция должна возвратить значение TRUE, чтобы передать предоставленное значение cbData, и продолжить потоковую передачу.</returns>
    public delegate bool PFN_CMSG_STREAM_OUTPUT(IntPtr pvArg, IntPtr pbData, int cbData, bool fFinal);
}
