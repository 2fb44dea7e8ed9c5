/// <summary>
/// Base for static managers: it copies PlayerModel's player once and saves through PlayerModel.
/// </summary>
public class Manager {

    public static Player player;

    static Manager()
    {
        if (player == null)
        {
            player = PlayerModel.player;
        }
    }

    public static void Save()
    {
        PlayerModel.Save();
    }
}
