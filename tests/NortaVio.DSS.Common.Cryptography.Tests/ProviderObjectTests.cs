/*
 * Exercises the provider and private key base classes, mostly along paths that throw or return
 * before any native call. Small subclasses supply the factory delegates, a master key provider, a
 * provider with a directly set handle and a key forced into the open state. The tests check that
 * state and settings are validated early, that Clone marks its copy as parameters-only, and that
 * settings stay locked while a handle is open. The rest cover algorithm choice per provider type,
 * PIN changes on an open key, key usage periods read from FILETIMEs, and hex encoding of integers.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using NortaVio.DSS.Common.Cryptography.Enums;
using NortaVio.DSS.Common.Cryptography.Interfaces;
using NortaVio.DSS.Common.Cryptography.Native;
using NortaVio.DSS.Common.Cryptography.Objects;
using Xunit;

namespace NortaVio.DSS.Common.Cryptography.Tests
{
    /// <summary>Провайдер с ключом в контейнере, как его описывают плагины.</summary>
    public sealed class TestProvider : NortaVioviderBase
    {
        /// <summary>
        /// The lambda gives the base a way to create another TestProvider from a name, type and
        /// settings.
        /// </summary>
        public TestProvider(string name, int type, IDictionary<NortaVioviderParam, string> settings)
            : base(name, type, settings, (n, t, s) => new TestProvider(n, t, s)) { }

        /// <summary>
        /// This form has no name or settings, and the tests show that Acquire and Clone then throw
        /// InvalidOperationException.
        /// </summary>
        public TestProvider() : base((n, t, s) => new TestProvider(n, t, s)) { }

        /// <summary>
        /// Every call returns a new key object bound to this provider.
        /// </summary>
        public override IDSSPrivateKey GetPrivateKeyObject() => new PrivateKeyInternalStored<string>(this);
    }

    /// <summary>Провайдер с мастер-ключом; объект мастер-ключа - провайдер того же CSP.</summary>
    public sealed class TestMasterKeyProvider : NortaVioviderWithMasterKeyBase
    {
        public TestMasterKeyProvider(string name, int type, IDictionary<NortaVioviderParam, string> settings)
            : base(name, type, settings, (n, t, s) => new TestMasterKeyProvider(n, t, s)) { }

        /// <summary>
        /// Supplies the provider that holds the master key: a plain TestProvider with the same
        /// name, type and settings.
        /// </summary>
        protected override IDSSCryptProvider GetNortaVioviderForMasterKey(string name, int type, IDictionary<NortaVioviderParam, string> settings)
            => new TestProvider(name, type, settings);

        /// <summary>
        /// The key object is the master key itself, which is null on a clone made with parameters
        /// only.
        /// </summary>
        public override IDSSPrivateKey GetPrivateKeyObject() => MasterKey;
    }

    /// <summary>Провайдер, которому тест задаёт открытый хэндл, не освобождаемый при закрытии.</summary>
    public sealed class OpenedProvider : NortaVioviderBase
    {
        /// <summary>
        /// Name and type are fixed, and the factory ignores its name and type arguments, keeping
        /// only the settings.
        /// </summary>
        public OpenedProvider(IDictionary<NortaVioviderParam, string> settings)
            : base("CSP", 80, settings, (n, t, s) => new OpenedProvider(s)) { }

        /// <summary>
        /// Sets the protected handle directly, so the provider counts as open without acquiring a
        /// context.
        /// </summary>
        public void Open() => hProv = new SafeCryptProviderHandle((IntPtr)1, false);

        public override IDSSPrivateKey GetPrivateKeyObject() => null;
    }

    /// <summary>Ключ, который тест переводит в открытое состояние без вызова CryptoAPI.</summary>
    public sealed class OpenedKey : PrivateKeyInternalStored<string>
    {
        public OpenedKey(IDSSCryptProvider provider) : base(provider) { }

        /// <summary>
        /// Sets the protected State to OPEN_KEYSET, so later Pin assignments go through the checks
        /// for an open key.
        /// </summary>
        public void MarkOpened() => State = KeyState.OPEN_KEYSET;
    }

    public class ProviderObjectTests
    {
        /// <summary>
        /// Each dictionary gets fresh random identifier and group GUIDs; extra pairs are added, or
        /// overwrite an existing key.
        /// </summary>
        private static Dictionary<NortaVioviderParam, string> Settings(params (NortaVioviderParam, string)[] extra)
        {
            var s = new Dictionary<NortaVioviderParam, string>
            {
                { NortaVioviderParam.Identifier, Guid.NewGuid().ToString() },
                { NortaVioviderParam.GroupIdentifier, Guid.NewGuid().ToString() }
            };
            foreach (var (k, v) in extra) s[k] = v;
            return s;
        }

        [Fact]
        public void AcquireAndRegister_CheckStateBeforeAnyNativeCall()
        {
            var provider = new TestProvider("CSP", 80, Settings());
            // Both calls must fail on these state checks alone, so the test needs no CryptoAPI
            // context.
            provider.Flags = NativeConstants.CryptContextFlags.NONE;
            Assert.Throws<InvalidOperationException>(() => provider.Acquire());
            Assert.Throws<InvalidOperationException>(() => provider.Register("CSP", 80, Settings()));
            Assert.Throws<InvalidOperationException>(() => new TestProvider().Acquire());
            Assert.Throws<InvalidOperationException>(() => new TestProvider().Clone());
        }

        [Fact]
        public void Clone_CopiesSettingsAndMarksParametersOnly()
        {
            // The settings carry a container name but no SetParametersOnly entry, so any value
            // found on the clone must come from Clone itself.
            var settings = Settings((NortaVioviderParam.MasterKeyName, "cont"));
            var provider = new TestProvider("CSP", 80, settings) { Pin = null };

            var clone = (IDSSCryptProvider)provider.Clone();

            Assert.NotSame(provider, clone);
            Assert.Equal("CSP", clone.Name);
            Assert.Equal("True", clone.Settings[NortaVioviderParam.SetParametersOnly]);
            // The clone works on its own copy of the settings: the caller's dictionary still lacks
            // SetParametersOnly.
            Assert.False(settings.ContainsKey(NortaVioviderParam.SetParametersOnly));
            // Cloning the clone keeps the marker at True.
            Assert.Equal("True", ((IDSSCryptProvider)((ICloneable)clone).Clone()).Settings[NortaVioviderParam.SetParametersOnly]);
        }

        [Fact]
        public void Close_LetsSettingsChangeAgain()
        {
            var provider = new OpenedProvider(Settings());
            // With a handle set, the provider is open and settings such as Pin cannot be changed.
            provider.Open();
            Assert.Throws<InvalidOperationException>(() => provider.Pin = "1");

            provider.Close();
            // Close invalidates the handle, and only after that does assigning Pin succeed.
            Assert.True(provider.Handle.IsInvalid);
            provider.Pin = "1";
        }

        [Fact]
        public void MasterKeyProvider_ChecksSettingsExportabilityAndFlagsBeforeNativeCalls()
        {
            // Without MasterKeyName, the constructor throws ArgumentException.
            Assert.Throws<ArgumentException>(() => new TestMasterKeyProvider("CSP", 80, Settings()));
            // Settings that ask for creation from key material are rejected both with the value
            // yes and with true plus a key blob, in each case as ArgumentException from the
            // constructor.
            Assert.Throws<ArgumentException>(() => new TestMasterKeyProvider("CSP", 80, Settings((NortaVioviderParam.MasterKeyName, "mk"),
                (NortaVioviderParam.CreateMasterKeyFromMaterial, "yes"))));
            Assert.Throws<ArgumentException>(() => new TestMasterKeyProvider("CSP", 80, Settings((NortaVioviderParam.MasterKeyName, "mk"),
                (NortaVioviderParam.CreateMasterKeyFromMaterial, "true"), (NortaVioviderParam.PrivateKeyBlob, "AA=="))));

            var exportable = new TestMasterKeyProvider("CSP", 80, Settings((NortaVioviderParam.MasterKeyName, "mk"),
                (NortaVioviderParam.SetParametersOnly, "True")));
            // Exportable is not given, and the provider reports itself as exportable.
            Assert.True(exportable.IsExportable);
            Assert.Equal("mk", exportable.ContainerName);
            // The constructor removes the SetParametersOnly entry instead of keeping it in
            // Settings.
            Assert.False(exportable.Settings.ContainsKey(NortaVioviderParam.SetParametersOnly));
            exportable.Flags = NativeConstants.CryptContextFlags.CRYPT_MACHINE_KEYSET;
            // Flags can be changed because no handle is open, but with the machine-keyset flag,
            // Acquire still refuses.
            Assert.Throws<InvalidOperationException>(() => exportable.Acquire());

            var sealedKey = new TestMasterKeyProvider("CSP", 80, Settings((NortaVioviderParam.MasterKeyName, "mk"),
                (NortaVioviderParam.SetParametersOnly, "True"), (NortaVioviderParam.Exportable, "false")));
            // With Exportable false, Export fails with ArgumentException and CopyProvider with
            // InvalidOperationException.
            Assert.False(sealedKey.IsExportable);
            Assert.Throws<ArgumentException>(() => sealedKey.Export(new System.Security.SecureString()));
            Assert.Throws<InvalidOperationException>(() => sealedKey.CopyProvider("CSP"));
        }

        [Fact]
        public void MasterKeyProvider_ClonesWithoutMasterKeyWhenParametersOnly()
        {
            var provider = new TestMasterKeyProvider("CSP", 80, Settings((NortaVioviderParam.MasterKeyName, "mk"),
                (NortaVioviderParam.SetParametersOnly, "True")));

            // Cloning a parameters-only provider copies the container name but not the master key
            // object.
            var clone = (TestMasterKeyProvider)provider.Clone();

            Assert.Null(clone.MasterKey);
            Assert.Equal("mk", clone.ContainerName);
        }

        [Fact]
        public void PrivateKey_ChoosesAlgorithmsByProviderType()
        {
            // Builds a fresh key for the given provider type, so each assertion depends only on
            // that type.
            IDSSPrivateKey Key(int type) => new TestProvider("CSP", type, Settings()).GetPrivateKeyObject();

            // Type 75 is expected to use NativeMethods.CALG_GR3411 for hashing; the other expected
            // ids are compared as raw numbers.
            Assert.Equal(NativeMethods.CALG_GR3411, Key(75).GetAlgorithmForType(CryptoAlgorithmType.HASH));
            Assert.Equal(26143u, Key(75).GetAlgorithmForType(CryptoAlgorithmType.SYMMETRIC_TRANSPORT_PRO));
            Assert.Equal(32801u, Key(80).GetAlgorithmForType(CryptoAlgorithmType.HASH));
            Assert.Equal(32802u, Key(81).GetAlgorithmForType(CryptoAlgorithmType.HASH));
            Assert.Equal(32772u, Key(1).GetAlgorithmForType(CryptoAlgorithmType.HASH));
            Assert.Equal(26128u, Key(16).GetAlgorithmForType(CryptoAlgorithmType.SYMMETRIC_TRANSPORT_PRO));
            // An unlisted provider type, 99 here, throws NotImplementedException instead of
            // falling back to a default.
            Assert.Throws<NotImplementedException>(() => Key(99).GetAlgorithmForType(CryptoAlgorithmType.HASH));
        }

        [Fact]
        public void PrivateKey_RejectsOtherNonAsciiPin()
        {
            // The first non-ASCII PIN is accepted while the key is still closed.
            var key = new OpenedKey(new TestProvider("CSP", 80, Settings())) { Pin = "пин" };
            key.MarkOpened();

            // Once the key is open, the same non-ASCII PIN is accepted again, but a different
            // non-ASCII one throws DssNortaVioviderException.
            key.Pin = "пин";
            Assert.Throws<DssNortaVioviderException>(() => key.Pin = "код");
        }

        [Fact]
        public void PrivateKey_ValidatesSettingsEntityAndTransportArguments()
        {
            // Exportable must be a boolean string: the value maybe makes GetPrivateKeyObject throw
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => new TestProvider("CSP", 80, Settings((NortaVioviderParam.Exportable, "maybe"))).GetPrivateKeyObject());

            var key = new TestProvider("CSP", 80, Settings((NortaVioviderParam.Exportable, "false"))).GetPrivateKeyObject();
            // This key takes only a non-null string as Entity: an int fails the cast, and null
            // throws ArgumentNullException.
            Assert.Throws<InvalidCastException>(() => key.Entity = 5);
            Assert.Throws<ArgumentNullException>(() => key.Entity = null);
            key.Entity = "cont";
            Assert.Equal("cont", key.Entity);

            // With a null public key blob, the method fails on that argument with this exact
            // message.
            var ex = Assert.Throws<ArgumentException>(() => key.CreateTransportKey(null, new byte[1], new byte[1], new byte[0], out _, null));
            Assert.Equal("Не задан BLOB открытого ключа для транспортного ключа.", ex.Message);
            // An empty blob is refused by the session variant as well.
            Assert.Throws<ArgumentException>(() => key.CreateSessionTransportKey(new byte[0], 0, out _, null));
        }

        [Fact]
        public void PrivateKeyUsagePeriod_ReadsFileTimesAndTreatsMissingAsNull()
        {
            var notAfter = new DateTime(2027, 3, 1, 12, 0, 0, DateTimeKind.Local);
            // Eight bytes hold one FILETIME as a 64-bit value, and the block is freed in finally
            // even if an assertion fails.
            IntPtr ft = Marshal.AllocHGlobal(8);
            try
            {
                Marshal.WriteInt64(ft, notAfter.ToFileTime());
                // A zero NotBefore pointer means that bound is absent, while NotAfter is read from
                // the FILETIME and must equal the original local time.
                var period = new PrivateKeyUsagePeriod(new CERT_PRIVATEKEY_USAGE_PERIOD { NotBefore = IntPtr.Zero, NotAfter = ft });
                Assert.False(period.HasNotBefore);
                Assert.True(period.HasNotAfter);
                Assert.Equal(notAfter, period.NotAfter);
            }
            finally
            {
                Marshal.FreeHGlobal(ft);
            }
        }

        [Fact]
        public void X509Utils_EncodesIntegerBytesAsBigEndianHex()
        {
            // The input bytes are little-endian: 0C 0B 0A is reversed to 0A0B0C, with two
            // upper-case hex digits per byte.
            Assert.Equal("0A0B0C", X509Utils.EncodeHexStringFromInt(new byte[] { 0x0C, 0x0B, 0x0A }));
            // Null input gives null, not an empty string.
            Assert.Null(X509Utils.EncodeHexStringFromInt(null));
        }
    }
}
