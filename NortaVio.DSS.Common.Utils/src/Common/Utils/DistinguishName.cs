namespace NortaVio.DSS.Common.Utils
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Text;
    using NortaVio.DSS.Common.Service;
    using NortaVio.DSS.Common.Utils.Native;

    /// <summary>Обертка для распознавания отличительного имени</summary>
    public class DistinguishName
    {
        /// <summary>
        /// These are CryptoAPI constants: X509_ASN_ENCODING, X509_ASN_ENCODING |
        /// PKCS_7_ASN_ENCODING, X509_UNICODE_NAME, CRYPT_OID_INFO_OID_KEY and
        /// CRYPT_OID_DISABLE_SEARCH_DS_FLAG.
        /// </summary>
        private const uint X509AsnEncoding = 1u;

        private const uint MsgDerEncoding = 0x00010001u;

        private const uint X509UnicodeName = 20u;

        private const uint CryptOidInfoOidKey = 1u;

        private const uint CryptOidDisableSearchDsFlag = 0x80000000u;

        /// <summary>
        /// CertNameToStr returns a length that includes the terminating null, so 1 means an empty
        /// string or a failure.
        /// </summary>
        private const uint EmptyNameLength = 1u;

        private const uint CERT_OID_NAME_STR = 2u;

        private const uint CERT_X500_NAME_STR = 3u;

        private const long CERT_STRING_ERROR = 0x80092002L;

        private static readonly string rdnIndexKey = "rdn_index";

        /// <summary>
        /// Инициализирует экземпляр класса <see cref="DistinguishName" />.
        /// </summary>
        /// <param name="rdns">Список полей составного имени</param>
        /// <exception cref="ArgumentNullException">Ошибка указывает, что список полей не задан</exception>
        public DistinguishName(IList<SubjectNameComponent> rdns)
        {
            if (rdns == null || rdns.Count == 0)
            {
                throw new ArgumentNullException("rdns", "Не заданы компоненты отличительного имени сертификата.");
            }

            // Components with blank values are dropped. If all are blank, Value stays null, even
            // though the list itself was not empty.
            this.RDNs = rdns.Where(r => !string.IsNullOrWhiteSpace(r.Value)).ToList();

            this.Value = null;
            if (!CommonUtil.IsNullOrEmpty(this.RDNs))
            {
                this.Value = CreateDName(this.RDNs);
            }
        }

        /// <summary>Инициализирует экземпляр класса <see cref="DistinguishName"/></summary>
        /// <param name="dName">Отличительное имя</param>
        public DistinguishName(string dName)
        {
            // A blank string is rejected before reaching CryptoAPI parsing.
            if (string.IsNullOrWhiteSpace(dName))
            {
                throw new NullReferenceException("Distinguish name is null or empty");
            }

            this.Value = dName;

            this.RDNs = this.ParseDName(this.Value);
        }

        /// <summary>Возвращает отличительное имя обернутое в классе</summary>
        public string Value { get; private set; }

        /// <summary>Возвращает список полей составного имени</summary>
        public IList<SubjectNameComponent> RDNs { get; private set; }

        /// <summary>
        /// Returns RDN by name or OID
        /// </summary>
        /// <param name="rdnNameOrOid">The rdn name or OID.</param>
        /// <returns>RDN value</returns>
        public string this[string rdnNameOrOid]
        {
            get
            {
                // Looks up by OID or by Name and returns the first match; if there is no match, it
                // returns null.
                var rdn = this.RDNs.FirstOrDefault(x => x.OID == rdnNameOrOid || x.Name == rdnNameOrOid);
                return rdn?.Value;
            }
        }

        /// <summary>
        /// Разворачивает полученный Dname. Работает также как метод reverse визуальной оснастки.
        /// </summary>
        /// <param name="DN">DN компонента.</param>
        /// <returns>Инвертированный DN компонента.</returns>
        public static string ReverseRDNs(string DN)
        {
            // Parses and then rebuilds, so the result is also normalized by CryptoAPI, not just
            // reordered text.
            var components = new List<SubjectNameComponent>(new DistinguishName(DN).RDNs);
            components.Reverse();
            return new DistinguishName(components).Value;
        }

        /// <summary>
        /// Возвращает экземпляр класса <see cref="DistinguishName" />, компоненты которого
        /// отсортированы согласно политике.
        /// </summary>
        /// <param name="dn">Обрабатываемый DN.</param>
        /// <param name="policy">Политика обработки.</param>
        /// <param name="directOrder">Порядок обработки.</param>
        /// <returns>Экземпляр класса <see cref="DistinguishName" />.</returns>
        public static DistinguishName GetDistinguishNameSortedByPolicy(string dn, DSSCAPolicy policy, bool directOrder)
        {
            var dname = new DistinguishName(dn);
            dname.SortRDNsByPolicy(policy, directOrder);
            return dname;
        }

        /// <summary>
        /// Осуществляет сортировку RDNs согласно политике. По окончании
        /// работы метода в коллекции <see cref="RDNs" /> остаются только поля, 
        /// заданные в политике.
        /// </summary>
        /// <param name="policy">Политика обработки.</param>
        /// <param name="directOrder">Порядок обработки.</param>
        public void SortRDNsByPolicy(DSSCAPolicy policy, bool directOrder)
        {
            // Policy components are sorted by Order ascending. directOrder flips this to
            // descending.
            var policyComponents =
                new List<SubjectNameComponent>(policy.NamePolicy).OrderBy((x) => x.Order).ToList();
            if (directOrder)
            {
                policyComponents.Reverse();
            }

            // The result follows the policy order. Components not in the policy are dropped, and
            // only the first RDN for each policy OID is kept.
            IList<SubjectNameComponent> reordered = new List<SubjectNameComponent>();
            foreach(SubjectNameComponent pCompomemt in policyComponents)
            {
                SubjectNameComponent cNameComponent = null;
                foreach (var tComponent in this.RDNs)
                {
                    if (tComponent.OID == pCompomemt.OID)
                    {
                        cNameComponent = tComponent;
                        break;
                    }
                }

                if (cNameComponent != null)
                    reordered.Add(cNameComponent);
            }

            this.RDNs = reordered;

            // Value is regenerated so it always matches the new RDN order.
            this.Value = CreateDName(this.RDNs);
        }

        /// <summary>
        /// Метод, преобразует строку DN в формат с OID.
        /// </summary>
        /// <param name="dName">DN компонента</param>
        /// <returns>Имя в новом формате.</returns>
        public static string GetOidNameString(string dName)
        {
            var dname = new DistinguishName(dName);

            string oidStr = null;
            CreateDName(dname.RDNs, out oidStr);
            return oidStr;
        }

        /// <summary>
        /// Метод, преобразует коллекцию полей DN в новоый формат.
        /// </summary>
        /// <param name="rdns">Коллекция rdns.</param>
        /// <returns>Имя в новом формате.</returns>
        public static string GetOidNameString(IList<SubjectNameComponent> rdns)
        {
            string oidStr = null;
            CreateDName(rdns, out oidStr);
            return oidStr;
        }

        /// <summary>
        /// Гешируем значение полей по принципу "OID="+fieldValue, разделяем через запятую, преобразуем в UTF8, берем SHA256 хэш и отдаем в формате base64
        /// </summary>
        public string GetNormalizedDnHash()
        {
            // Returns null when there are no components, for example when every value was blank.
            if (CommonUtil.IsNullOrEmpty(RDNs)) return null;

            var strToHash = new List<string>();

            foreach (var item in RDNs.OrderBy(r => r.OID))
            {
                strToHash.Add(item.OID + "=" + item.Value);
            }

            using (var sha256 = SHA256.Create())
            {
                return Convert.ToBase64String(sha256.ComputeHash(Encoding.UTF8.GetBytes(string.Join(",", strToHash))));
            }
        }

        /// <summary>Декодирует имя субъекта в строку</summary>
        /// <param name="cnb">Буфер данных</param>
        /// <param name="encodingType">Способ декодирования</param>
        /// <returns>Декодированное имя субъекта</returns>
        private static string CertNameToString(CRYPTOAPI_BLOB cnb, uint encodingType)
        {
            // This is the usual two-call pattern: the first call with no buffer returns the
            // required length in characters, and the second call fills the buffer.
            var size = Methods.CertNameToStr(X509AsnEncoding, ref cnb, encodingType, null, 0U);

            if (size == EmptyNameLength)
            {
                throw new Win32Exception(System.Runtime.InteropServices.Marshal.GetLastWin32Error(), "Не удалось закодировать отличительное имя субъекта.");
            }

            var sb = new StringBuilder((int)size);

            size = Methods.CertNameToStr(X509AsnEncoding, ref cnb, encodingType, sb, size);

            if (size == EmptyNameLength)
            {
                throw new Win32Exception(System.Runtime.InteropServices.Marshal.GetLastWin32Error(), "Не удалось закодировать отличительное имя субъекта.");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Осуществляет разбор DName на компоненты.
        /// </summary>
        /// <param name="dName">DName компонента.</param>
        /// <returns>Коллекция компонент DName.</returns>
        /// <seealso cref="NortaVio.DSS.Common.Service.SubjectNameComponent" />
        /// <exception cref="Win32Exception">Не удалось раскодировать DName</exception>
        private IList<SubjectNameComponent> ParseDName(string dName)
        {
            var result = new List<SubjectNameComponent>();

            uint outputLength = 0;

            // Получаем размер буфера и преобразуем входной BLOB в закодированную последовательность байт
            if (
                !Methods.CertStrToName(X509AsnEncoding, dName, CERT_X500_NAME_STR, IntPtr.Zero, null, ref outputLength, IntPtr.Zero))
            {
                throw new Win32Exception(System.Runtime.InteropServices.Marshal.GetLastWin32Error());
            }

            var encoded = new byte[outputLength];
            if (!Methods.CertStrToName(X509AsnEncoding, dName, CERT_X500_NAME_STR, IntPtr.Zero, encoded, ref outputLength, IntPtr.Zero))
            {
                throw new Win32Exception(System.Runtime.InteropServices.Marshal.GetLastWin32Error());
            }

            // The length is reset before the size query for the decode step.
            outputLength = 0;

            // Получаем размер буфера и раскодируем в формат CERT_NAME_INFO
            if (
                !Methods.CryptDecodeObject(MsgDerEncoding,
                    X509UnicodeName,
                    encoded,
                    (uint)encoded.Length,
                    0,
                    IntPtr.Zero,
                    ref outputLength))
            {
                throw new Win32Exception(System.Runtime.InteropServices.Marshal.GetLastWin32Error());
            }

            // The decoded CERT_NAME_INFO and the strings it points to live in this buffer, so
            // everything must be read before it is disposed.
            using (var pBuf = new HGlobalSafeHandle((int)outputLength))
            {
                if (
                    !Methods.CryptDecodeObject(MsgDerEncoding,
                        X509UnicodeName, encoded,
                        (uint)encoded.Length, 0, (IntPtr)pBuf, ref outputLength))
                {
                    throw new Win32Exception(System.Runtime.InteropServices.Marshal.GetLastWin32Error());
                }

                var nameInfo = (CERT_NAME_INFO)System.Runtime.InteropServices.Marshal.PtrToStructure(pBuf.DangerousGetHandle(), typeof(CERT_NAME_INFO));

                var pointer = nameInfo.rgRDN;

                for (var i = 0; i < nameInfo.cRDN; i++)
                {
                    // RDN структура
                    var rdn = (CERT_RDN)System.Runtime.InteropServices.Marshal.PtrToStructure(pointer, typeof(CERT_RDN));

                    // Only the first attribute of each RDN is read; multi-valued RDNs contribute
                    // just one component.
                    var attr = (CERT_RDN_ATTR)System.Runtime.InteropServices.Marshal.PtrToStructure(rdn.rgRDNAttr, typeof(CERT_RDN_ATTR));

                    var oid = attr.pszObjId;
                    // The OID lookup only adds a display name. For an unknown OID the lookup
                    // returns zero, and StringIdentifier stays null.
                    var pOid = Methods.CryptFindOIDInfo(CryptOidInfoOidKey, oid, CryptOidDisableSearchDsFlag);

                    var info = new CRYPT_OID_INFO();
                    if (pOid != IntPtr.Zero)
                    {
                        info = (CRYPT_OID_INFO)System.Runtime.InteropServices.Marshal.PtrToStructure(pOid, typeof(CRYPT_OID_INFO));
                    }

                    result.Add(
                        new SubjectNameComponent
                        {
                            OID = attr.pszObjId,
                            Value = attr.Value.pbData,
                            StringIdentifier = info.pwszName
                        });

                    // rgRDN is a contiguous array of CERT_RDN structures, so each step moves
                    // forward by one structure's size.
                    pointer += System.Runtime.InteropServices.Marshal.SizeOf(typeof(CERT_RDN));
                }
            }

            return result;
        }

        /// <summary>Создает отличительное имя по правилам X.500, по RFC 1779.</summary>
        /// <param name="rdns">Список компонентов составного имени</param>
        /// <returns>Отличительное имя</returns>
        /// <exception cref="Win32Exception">Ошибка конвертирования</exception>
        private static string CreateDName(IList<SubjectNameComponent> rdns)
        {
            string oidNameStr = null;
            return CreateDName(rdns, out oidNameStr);
        }

        /// <summary>Создает отличительное имя по правилам X.500, по RFC 1779.</summary>
        /// <param name="rdns">Список компонентов составного имени</param>
        /// <param name="oidNameString">Имя, составленное из OID'ов</param>
        /// <returns>Отличительное имя</returns>
        /// <exception cref="Win32Exception">Ошибка конвертирования</exception>
        private static string CreateDName(IList<SubjectNameComponent> rdns, out string oidNameString)
        {
            // An empty list gives cRDN 0, and CryptoAPI encodes that as an empty name.
            var info = new CERT_NAME_INFO { cRDN = (uint)rdns.Count };

            var rdnarray = new CERT_RDN[rdns.Count]; // здесь сохраняются все указатели на выделенную память

            try
            {
                // заполняем массив структур CERT_RDN_ATTR и запоминаем указатели на них
                for (var i = 0; i < rdns.Count; i++)
                {
                    rdnarray[i] = new CERT_RDN();

                    rdnarray[i].cRDNAttr = 1;
                    rdnarray[i].rgRDNAttr = System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf(typeof(CERT_RDN_ATTR)));

                    var attr = new CERT_RDN_ATTR
                    {
                        pszObjId = rdns[i].OID,
                        dwValueType = 0,
                        Value = { pbData = rdns[i].Value, cbData = (uint)(2 * rdns[i].Value.Length) }
                    };

                    System.Runtime.InteropServices.Marshal.StructureToPtr(attr, rdnarray[i].rgRDNAttr, false);
                }

                // теперь массив структур CERT_RDN и используем его для закладывания в структуру CERT_NAME_INFO
                // надо тоже запомнить указатель на память где все это развернется и сделать его пиннед

                // The CERT_RDN array is pinned so its address can be handed to native code as
                // rgRDN during both encode calls.
                var gch = System.Runtime.InteropServices.GCHandle.Alloc(rdnarray, System.Runtime.InteropServices.GCHandleType.Pinned);
                info.rgRDN = gch.AddrOfPinnedObject();

                uint outputLength = 0;

                // кодирование
                if (
                    !Methods.CryptEncodeObject(
                        MsgDerEncoding,
                        X509UnicodeName,
                        ref info,
                        IntPtr.Zero,
                        ref outputLength))
                {
                    var encException = new Win32Exception(System.Runtime.InteropServices.Marshal.GetLastWin32Error());

                    if ((encException.NativeErrorCode & CERT_STRING_ERROR) != 0)
                    {
                        // CryptoAPI reports which RDN failed in bits 22–31 of the returned length.
                        // For example, 0x00400000 gives index 1.
                        var rdnIndex = (int)((int)(outputLength >> 22) & 0x3FF);
                        encException = new Win32Exception(
                            encException.NativeErrorCode,
                            $"{encException.Message} [{rdns[rdnIndex].Name}]");
                        // The failing index is also stored in Exception.Data under "rdn_index" so
                        // callers can point at the offending field.
                        AddExceptionData(encException, rdnIndex);
                    }

                    throw encException;
                }

                using (var pBuf = new HGlobalSafeHandle((int)outputLength))
                {
                    if (!Methods.CryptEncodeObject(
                            MsgDerEncoding,
                            X509UnicodeName,
                            ref info,
                            pBuf,
                            ref outputLength))
                    {
                        throw new Win32Exception(System.Runtime.InteropServices.Marshal.GetLastWin32Error());
                    }

                    // Pinning is only needed for encoding; the encoded blob in pBuf is
                    // self-contained.
                    gch.Free();

                    var blob = new CRYPTOAPI_BLOB { cbData = outputLength, pbData = (IntPtr)pBuf };

                    var dName = CertNameToString(blob, CERT_X500_NAME_STR);
                    // Both text forms are produced from the same encoding, so the "CN=..." and OID
                    // strings always describe the same name.
                    oidNameString = CertNameToString(blob, CERT_OID_NAME_STR);

                    return dName;
                }
            }
            catch (Exception e)
            {
                throw new InvalidOperationException("Произошла ошибка при формировании Distinguished Name: " + e.Message,e);
            }
            finally
            {
                // Frees each attribute allocation made in the loop. This runs on both success and
                // failure.
                for (var i = 0; i < info.cRDN; i++)
                {
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(rdnarray[i].rgRDNAttr);
                }
            }
        }

        /// <summary>
        /// Add rdn index in exception data.
        /// </summary>
        /// <param name="exception">The exception.</param>
        /// <param name="rdnIndex">The rdn index.</param>
        private static void AddExceptionData(Exception exception, int rdnIndex)
        {
            // Adds the index only once, because Data.Add throws if the key already exists.
            if (!exception.Data.Contains(rdnIndexKey))
            {
                exception.Data.Add(rdnIndexKey, rdnIndex);
            }
        }

        /// <summary>
        /// Equality ignores order: the same number of components, and each OID's first match has
        /// the same value. Duplicated OIDs are matched against the first occurrence only.
        /// </summary>
        public override bool Equals(object obj)
        {
           
            var subjborig = obj as DistinguishName;

            if (subjborig == null)
            {
                return false;
            }

            var rdnslocal = this.RDNs;
            var rdnsorig = subjborig.RDNs;

            if (rdnslocal.Count != rdnsorig.Count)
            {
                return false;
            }

            foreach (var localRdn in rdnslocal)
            {
                var otherRdn = rdnsorig.FirstOrDefault(rdn => rdn.OID == localRdn.OID);
                if (otherRdn == null || localRdn.Value != otherRdn.Value)
                {
                    return false;
                }
            }

            return true;
        }

        public override string ToString()
        {
            return Value;
        }
    }
}
