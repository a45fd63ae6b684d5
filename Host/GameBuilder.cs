namespace Host
{
    /// <summary>Builds the Game scene's objects.</summary>
    public static class GameBuilder
    {
        public static void Build()
        {
            B.Canvas("Canvas", null, true);
        }
    }
}
