namespace Sage.Business.CRE.Internal
{
    /// <summary>
    /// Messages of the exceptions that CompanyManagementService throws.
    /// </summary>
    internal static class Strings
    {
        public const string SecurityRestrictedMessage = "You do not have access to this company's data folder.";

        /// <summary>
        /// Formatted with the original and the new company name.
        /// </summary>
        public const string FailedRenameMessage = "The company '{0}' could not be renamed to '{1}'.";

        /// <summary>
        /// Formatted with the new description.
        /// </summary>
        public const string FailedUpdateDescription = "The data folder's description could not be changed to '{0}'.";
    }
}
