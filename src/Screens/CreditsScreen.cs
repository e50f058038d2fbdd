namespace LanneNix.Screens
{
    /// <summary>
    /// TitleScreen makes it for a Credits item that is never put on its menu;
    /// like the game objective screen, B goes back to the title.
    /// </summary>
    public class CreditsScreen : GameObjectiveScreen
    {
    }
}
