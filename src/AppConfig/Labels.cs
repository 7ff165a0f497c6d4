namespace AppConfig
{
    /// <summary>
    /// Messages of the settings store.
    /// </summary>
    public static class Labels
    {
        public const string Failed_Saving_File = "Failed saving the settings file: the old file could not be removed";
    }
}
