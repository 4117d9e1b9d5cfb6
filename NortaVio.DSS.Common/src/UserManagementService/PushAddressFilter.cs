namespace NortaVio.DSS.Common.UserManagementService
{
    /// <summary>
    /// The defaults, Tokens as the source and active entries only, apply when the caller sets
    /// nothing.
    /// </summary>
    public class PushAddressFilter
    {
        /// <summary>
        /// Источник получения push-адреса.
        /// </summary>
        public PushAddressDataSources DataSource { get; set; } = PushAddressDataSources.Tokens;

        /// <summary>
        /// Признак заблокированности push адреса.
        /// </summary>
        /// <remarks>
        /// Следует помнить, наличие/отсутствие флага гарантируется только для DS_MYDSS_PUSH_ADDRESSES.
        /// </remarks>
        public bool ActiveOnly { get; set; } = true;
    }
}
