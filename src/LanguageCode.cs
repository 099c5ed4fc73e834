// The languages the game offers (the options menu cycles through them); each has its Resources/Localization/<code>.json.
public enum LanguageCode
{
    /// <summary>
    /// Names are used as file names, so renaming one needs the JSON renamed too.
    /// </summary>
    EN,
    ES,
    IT
}
