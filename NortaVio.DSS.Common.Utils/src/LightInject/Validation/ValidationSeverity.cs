namespace LightInject.Validation
{
    /// <summary>
    /// Represents the severity of an <see cref="ValidationInfo"/>.
    /// </summary>
    public enum ValidationSeverity
    {
        /// <summary>
        /// No issues were found.
        /// </summary>
        NoIssues = 0,

        /// <summary>
        /// A possible captive dependency was detected.
        /// </summary>
        Captive,

        /// <summary>
        /// A object was not disposed properly.
        /// </summary>
        NotDisposed,

        /// <summary>
        /// A missing dependency was detected.
        /// </summary>
        MissingDependency,

        /// <summary>
        /// Multiple services are registered for the same service type/name, and neither of the registrations was marked as Default.
        /// </summary>
        Ambiguous,
    }
}
