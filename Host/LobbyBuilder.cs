namespace Host
{
    /// <summary>Builds the Lobby scene's objects.</summary>
    public static class LobbyBuilder
    {
        public static void Build()
        {
            B.Canvas("Canvas", null, true);
        }
    }
}
