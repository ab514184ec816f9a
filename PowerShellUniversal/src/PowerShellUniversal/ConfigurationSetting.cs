/*
 * Names of the server configuration settings, numbered by position from ApiUrl (0) to
 * HideAdminConsole (34). The members have implicit values, so inserting one before the end
 * renumbers every later member; add new settings at the end wherever numeric values are stored.
 */
namespace PowerShellUniversal
{
    public enum ConfigurationSetting
    {
        ApiUrl,
        RepositoryPath,
        ConnectionString,
        GitRemote,
        GitUserName,
        GitPassword,
        JwtAudience,
        JwtIssuer,
        JwtSigningKey,
        AssetFolder,
        OpenIdConnectEnabled,
        WsFedEnabled,
        SessionTimeout,
        WindowsAuthenticationEnabled,
        ConfigurationScript,
        GitBranch,
        GitSyncBehavior,
        GitInitializeBehavior,
        Plugins,
        JobHandshakeTimeout,
        JobDebugging,
        ContinueJobOnServerStop,
        DashboardStartupTimeout,
        SecretStorePassword,
        Mode,
        GrpcPort,
        BasePath,
        GitSyncInterval,
        ExternalGitClient,
        GitProxy,
        GitManualMode,
        ExperimentalFeatures,
        GitMode,
        GitSyncTimeout,
        HideAdminConsole
    }
}
