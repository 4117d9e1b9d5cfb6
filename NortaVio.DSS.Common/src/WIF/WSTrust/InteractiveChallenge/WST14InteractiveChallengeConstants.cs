namespace NortaVio.DSS.Common.WIF.WSTrust.InteractiveChallenge
{
    /// <summary>
    /// Константы WS-Trust 1.4 InteractiveChallenge extension.
    /// </summary>
    public static class WST14InteractiveChallengeConstants
    {
        /// <summary>
        /// WST14 extension namespace.
        /// </summary>
        public const string WST14Namespace = "http://docs.oasis-open.org/ws-sx/ws-trust/200802";

        /// <summary>
        /// InteractiveChallenge.
        /// </summary>
        public const string InteractiveChallengeElement = "InteractiveChallenge";

        /// <summary>
        /// InteractiveChallengeResponse.
        /// </summary>
        public const string InteractiveChallengeResponseElement = "InteractiveChallengeResponse";
    }
}
