namespace Host
{
    /// <summary>Builds the MainMenu scene's objects.</summary>
    public static class MainMenuBuilder
    {
        public static void Build()
        {
            B.Canvas("Canvas", null, true);
        }
    }
}
