namespace ELDETEC.Integrations.ResearchAndLearning
{
    using System.Runtime.InteropServices;
    using System.Threading.Tasks;

    /// <summary>
    /// Defines methods that operate on <see cref="IResearchAndLearningSettings"/>.
    /// </summary>
    /// <remarks>
    /// This provides the fundamental core for interactions with get/set of SA settings information.
    /// This intentionally is not ResearchLink-specific in that it is intended that this will also
    /// service such functions as state access and just generalized interaction with Profile that
    /// allows querying of specific data items from within Profile.
    /// </remarks>
    public interface IResearchLinkSettingsProvider
    {
        /// <summary>
        /// Gets the research and learning settings.
        /// </summary>
        /// <returns>
        /// An instance of <see cref="IResearchAndLearningSettings"/>.
        /// </returns>
        Task<IResearchAndLearningSettings> GetSettingsAsync();

        /// <summary>
        /// Gets the extra data object of the specified type from within the settings.
        /// </summary>
        /// <typeparam name="T">A type that can be serialized.</typeparam>
        /// <param name="key">The key.</param>
        /// <returns>
        /// An instance of <typeparam name="T">T</typeparam>.
        /// </returns>
        Task<T> GetExtraDataAsync<T>(string key);

        /// <summary>
        /// Sets the extra data object into the settings, replacing any existing instance
        /// </summary>
        /// <typeparam name="T">A type that can be serialized.</typeparam>
        /// <param name="key">The key.</param>
        /// <param name="data">The data.</param>
        /// <returns>
        /// A task.
        /// </returns>
        Task SetExtraDataAsync<T>(string key, T data);
    }

    /// <summary>
    /// Results of attempts to connect to the SA account for the current customer.
    /// </summary>
    public enum ResearchStatus
    {
        /// <summary>
        /// The back-end API connect operation has not yet been checked (i.e. this is an initial value).
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// The back-end API was successfully connected.
        /// </summary>
        Ok = 1,

        /// <summary>
        /// The back-end API neyther conneced nor failed, indicating that communication might have failed.
        /// </summary>
        InternetError = 2,

        /// <summary>
        /// The back-end API was not able to be conncted due to invalid credentials.
        /// </summary>
        CredentialsError = 3,

        /// <summary>
        /// The back-end API failed to connect due to an internal error (i.e. something unexpected
        /// happened at the back end to prevent the API connection).
        /// </summary>
        InternalError = 4,

        /// <summary>
        /// The back-end API failed to connect due to an invalid WBID.
        /// </summary>
        InvalidWbid = 5,

        /// <summary>
        /// The back-end API failed to connect due to an invalid SID.
        /// </summary>
        InvalidSid = 6,

        /// <summary>
        /// The back-end API failed to connect due to Tax Prep Partners not being included in the customer's subscription.
        /// </summary>
        TppSubscriptionRequired = 7,

        /// <summary>
        /// The back-end API failed to connect due to the application not being configured yet.
        /// </summary>
        NotConfigured = 8,
    }

    /// <summary>
    /// SA settings that represent connection credentials.
    /// </summary>
    [Guid("66F791A9-EF83-4655-B605-B319E986731D")]
    [ComVisible(true)]
    public interface IResearchAndLearningSettings
    {
        /// <summary>
        /// Gets or sets the user name.
        /// </summary>
        /// <value>
        /// The user name.
        /// </value>
        string UserName { get; set; }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        /// <value>
        /// The password.
        /// </value>
        string Password { get; set; }

        /// <summary>
        /// Gets or sets the IP address.
        /// </summary>
        /// <value>
        /// The IP address.
        /// </value>
        string IpAddress { get; set; }

        /// <summary>
        /// Gets a value indicating whether is ip address allowed.
        /// </summary>
        bool IsIpAddressAllowed { get; }
    }
}
