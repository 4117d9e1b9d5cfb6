/*
 * Manages a private key container held by a crypto provider through a state machine driven by the
 * key's State. Create moves a NOT_INITIALIZED key to NEW_KEYSET by acquiring a new container and
 * generating a key. Open moves it to OPEN_KEYSET by acquiring the container named by
 * GetExistingContainerName and fetching its user key. Delete closes the key and removes the
 * container. Create and Open register Close on the transactions stack when one exists. The managed
 * Entity can be assigned only before initialization, and GetExistingContainerName must be
 * overridden for Open, Delete and ChangePin to work.
 */
using System;
using System.ComponentModel;

using NortaVio.DSS.Common.Cryptography.Enums;
using NortaVio.DSS.Common.Cryptography.Interfaces;
using NortaVio.DSS.Common.Cryptography.Native;
using NortaVio.DSS.Common.Cryptography.Properties;

namespace NortaVio.DSS.Common.Cryptography.Objects
{
    /// <summary>
    /// Контейнер ключа со значением ключей хранящимся в памяти.
    /// </summary>
    /// <typeparam name="T">Тип реализации значения ключа.</typeparam>
    public class PrivateKeyInternalStored<T> : PrivateKeyBase
        where T : class
    {
        /// <summary>
        /// Флаги генерации ключа.
        /// </summary>
        protected uint keyGenFlags = 0;

        /// <summary>
        /// Значение ключа.
        /// </summary>
        protected T keyData;

        /// <summary>
        /// Значение ключа.
        /// </summary>
        public override object Entity
        {
            // Returns null until a value has been assigned.
            get
            {
                return keyData;
            }
            set
            {
                // The null check comes first, so the later value.GetType() call in the cast
                // message always has an object.
                if (value == null)
                    throw new ArgumentNullException("Entity");

                // Key data may only be replaced while the key is NOT_INITIALIZED.
                if (State != KeyState.NOT_INITIALIZED)
                    throw new InvalidOperationException(
                        string.Format(Properties.Resources.ErrMsgCryptoKeyInvalidState, KeyState.NOT_INITIALIZED, State)
                    );

                // Rejects values that are not a T; a T assigned through object is stored as is.
                if (value as T == null)
                    throw new InvalidCastException(
                        string.Format(Properties.Resources.ErrMsgCryptoKeyInvalidKeyDataType, value.GetType().FullName)
                    );

                this.keyData = value as T;
            }
        }

        /// <inheritdoc />
        public PrivateKeyInternalStored(IDSSCryptProvider prov)
            : base(prov)
        {
            // Without an Exportable setting, keyGenFlags stays 0. The text is parsed by
            // bool.TryParse without regard to case, so "True" is accepted and "yes" throws
            // ArgumentException.
            string parameterValue;
            if (prov.Settings.TryGetValue(NortaVioviderParam.Exportable, out parameterValue))
            {
                var exportable = false;
                if (!bool.TryParse(parameterValue, out exportable))
                    throw new ArgumentException(
                        string.Format("Не удалось разобрать значение параметра {0}: {1}. ",
                        NortaVioviderParam.Exportable,
                        parameterValue
                        ) + "Ожидалось true или false"
                    );

                // The 1 or 0 is passed unchanged as the flags argument of CryptGenKey in Create.
                this.keyGenFlags = (uint)(exportable ? 1 : 0);
            }
        }

        /// <inheritdoc />
        public override void Create()
        {
            // Create is allowed only once, from NOT_INITIALIZED.
            if (State != KeyState.NOT_INITIALIZED)
                throw new InvalidOperationException(
                    string.Format(Properties.Resources.ErrMsgCryptoKeyInvalidState, KeyState.NOT_INITIALIZED, State)
                );

            // The new-keyset flag and a freshly created name must be set before Acquire, so that
            // acquiring the context creates the container rather than opening one.
            NortaViovider.Flags = NativeConstants.CryptContextFlags.CRYPT_NEWKEYSET;
            NortaViovider.ContainerName = this.CreateContainerName();
            NortaViovider.Acquire();

            // On success, the generated key handle lands in hKey; on failure the error is logged
            // and wrapped in DssNortaVioviderException.
            if (!NativeMethods.CryptGenKey(NortaViovider.Handle, this.KeySpec, keyGenFlags, out hKey))
            {
                var ex = new Win32Exception(System.Runtime.InteropServices.Marshal.GetLastWin32Error());
                this.logger?.CryptoApiMethodFailed(NortaViovider.ID, NortaViovider.Name, "CryptGenKey", ex);

                throw new DssNortaVioviderException(Properties.Resources.ErrMsgCryptoKeyCreateFailed,
                    new Win32Exception(System.Runtime.InteropServices.Marshal.GetLastWin32Error()));
            }

            // Close is registered with the transaction stack only when one exists.
            if (this.transactions != null)
                this.transactions.Push(this.Close);

            State = KeyState.NEW_KEYSET;
        }

        /// <inheritdoc />
        public override void Open()
        {
            // Open does nothing for a key that is already open or was just created.
            if (State == KeyState.OPEN_KEYSET || State == KeyState.NEW_KEYSET)
                return;

            // A deleted key cannot be reopened.
            if (State == KeyState.DELETE_KEYSET)
                throw new InvalidOperationException(
                    Properties.Resources.ErrMsgCryptoKeyAttemptToOpenDeletedKey
                );

            NortaViovider.Flags |= NativeConstants.CryptContextFlags.NONE;
            NortaViovider.ContainerName = this.GetExistingContainerName();
            NortaViovider.Acquire();

            // Fetches the existing key pair of this KeySpec into hKey; a failure is logged and
            // wrapped.
            if (!NativeMethods.CryptGetUserKey(NortaViovider.Handle, this.KeySpec, out this.hKey))
            {
                var ex = new Win32Exception(System.Runtime.InteropServices.Marshal.GetLastWin32Error());
                this.logger?.CryptoApiMethodFailed(NortaViovider.ID, NortaViovider.Name, "CryptGetUserKey", ex);
                throw new DssNortaVioviderException(Properties.Resources.ErrMsgCryptoKeyOpenFailed, ex);
            }

            if (this.transactions != null)
                this.transactions.Push(this.Close);

            // For provider types 75, 80 and 81 only, ChangeContainerPin is called with the stored
            // Pin, and a failure is logged as a PIN check failure.
            if (this.NortaViovider.Type == 75u
                || this.NortaViovider.Type == 80u
                 || this.NortaViovider.Type == 81u)
            {
                try
                {
                    NativeMethods.ChangeContainerPin(this.NortaViovider.Handle, this.Pin);
                }
                catch (Win32Exception ex)
                {
                    // A Win32Exception with this one native error code is ignored and Open still
                    // reaches OPEN_KEYSET; any other code is logged and rethrown wrapped.
                    if (ex.NativeErrorCode != unchecked((int)0x8009000B))
                    {
                        this.logger?.CheckContainerPinFailed(this.NortaViovider.ID, this.NortaViovider.Name, this.ContainerName, ex);
                        throw new DssNortaVioviderException(Properties.Resources.ErrMsgCryptoKeyCheckFailed, ex);
                    }
                }
            }

            State = KeyState.OPEN_KEYSET;
        }

        /// <inheritdoc />
        public override void Delete()
        {
            // Delete runs once; calling it on an already deleted key does nothing.
            if (!State.HasFlag(KeyState.DELETE_KEYSET))
            {
                this.DeleteInternal();
                State = KeyState.DELETE_KEYSET;
            }
        }

        /// <inheritdoc />
        public override void ChangePin(string newPin)
        {
            // This state check sits outside the try block, so its InvalidOperationException
            // reaches the caller unwrapped.
            if (State != KeyState.NOT_INITIALIZED)
                throw new InvalidOperationException(
                    string.Format(Properties.Resources.ErrMsgCryptoKeyInvalidState, KeyState.NOT_INITIALIZED, State)
                );

            // A null newPin is sent to the native call as an empty string, but Pin is then set to
            // the original null.
            var pin = newPin ?? string.Empty;
            try
            {
                // Open, change and Close run in order. Any failure among them is logged and
                // wrapped in DssNortaVioviderException, and Pin is left unchanged.
                this.Open();
                NativeMethods.ChangeContainerPin(this.NortaViovider.Handle, pin);
                this.Close();
                this.Pin = newPin;
            }
            catch (Exception ex)
            {
                this.logger?.WarningChangePinFailed(this.NortaViovider.ID, this.NortaViovider.Name, ex);
                throw new DssNortaVioviderException(Properties.Resources.ErrMsgCryptoKeyChangePinFailed, ex);
            }
        }

        /// <summary>
        /// Удаляет контейнер ключа в памяти.
        /// </summary>
        private void DeleteInternal()
        {
            // The key is closed first, and then the container is looked up by name and deleted
            // through the provider.
            this.Close();

            this.NortaViovider.ContainerName = this.GetExistingContainerName();
            this.NortaViovider.Delete();
        }

        /// <summary>
        /// Overrides must return the name of the container that already holds this key. This base
        /// version throws, so Open, Delete and ChangePin fail unless a subclass overrides it.
        /// </summary>
        protected virtual string GetExistingContainerName()
        {
            throw new NotImplementedException("GetExistingContainerName must be implemented");
        }
    }
}
