namespace DataShared
{
    /// <summary>
    /// The int of each language is also its column in the translation table.
    /// </summary>
    public enum LanguageEnum
    {
        UnDefine = -1,
        English = 0,
        Chinese = 1
    }
}
