/// <summary>
/// The value of each scene is its build index.
/// </summary>
public enum SceneEnum
{
    MAIN_MENU = 0,
    GAME = 1
}
