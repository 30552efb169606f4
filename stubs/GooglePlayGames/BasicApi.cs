// Stand-in for GooglePlayGames.BasicApi: the client configuration and the achievement record.
namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Achievement here holds only CurrentSteps; the plugin's class also has an id, total steps and
    /// unlock state.
    /// </summary>
    public struct PlayGamesClientConfiguration
    {
        public static readonly PlayGamesClientConfiguration DefaultConfiguration = new Builder().Build();
        public bool EnableSavedGames { get; private set; }

        public class Builder
        {
            private bool _savedGames;
            public Builder EnableSavedGames() { _savedGames = true; return this; }
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration { EnableSavedGames = _savedGames }; }
        }
    }

    public class Achievement
    {
        public int CurrentSteps { get; set; }
    }
}
