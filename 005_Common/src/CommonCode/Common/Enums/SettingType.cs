namespace Common.Enums
{
    public enum SettingType
    {
        None = -1,

        // General settings
        ServerUrl,
        DBSchemeVersion,
        SessionId,
        AppSettings,
        SessionIdUTF,
        LastWeeklyActionDateOsUnsupported,
        LastApplicationVersion,
        PagesRestoreInfo,
        RequestedPermissions,
        SamlConfiguration,
        SiteName,
        ApplicationSubscriptions,
        CompanyType,
        ServerVersion,
        LastUpdateTime,

        // Last selected node on Select Location page to handle long hierarchy issues
        LastSelectedNode = 200,

        // Last upload stock result (Daily Actions)
        LastDailyActionDateTaskListReceived = 201,

        // Task Settings
        TaskSettings = 202,
        CorpCurrencySymbol = 203,
        IsCurrencyConversionEnabled = 204
    }
}
