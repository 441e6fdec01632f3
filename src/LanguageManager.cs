/// <summary>
/// Holds the language the game is played in.
/// </summary>
public class LanguageManager : Singleton<LanguageManager> {
	public string currentLanguage = "en";
}
