// Stand-in for DTT's Procedural UI and Skip The Beat assets; not the real packages. RoundedImage is an
// Image (a Graphic with a colour) whose rounded corners are not drawn here.
namespace DTT.UI.ProceduralUI
{
    public class RoundedImage : UnityEngine.UI.Image { }
}

namespace DTT.SkipTheBeat
{
    // The game only imports this namespace (InteractSocket.cs) and uses nothing from it.
    static class SkipTheBeatPlaceholder { }
}
